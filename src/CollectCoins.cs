/*
 * Carries a world-space coin to this GUI counter and then credits the wallet. BeginCollection
 * projects the coin into GUI space and queues a timeline on anim. The last step of that timeline
 * is a callback that adds coinValue to in-game coins, or adds the doubled amount to purchased
 * coins for gold.
 */
using UnityEngine;

public class CollectCoins : MonoBehaviour 
{
	public Vector3 		startLocation;
	public MultiStateAnimation anim;
	public int 			coinValue = 10;
	public bool			gold = true;
	public GameObject	activeCoin;

	public void BeginCollection(GameObject coin)
	{
		if(anim == null)
			return;
		
		// startLocation is refreshed on every call, because it is the destination of the move.
		startLocation = transform.position;

		Vector3 screenLoc = coin.transform.position;

		// Convert the world position into GUI coordinates
		screenLoc = CameraWorld.ActiveWorldCamera.camera.WorldToScreenPoint( screenLoc );
		screenLoc = GuiManager.Instance.camera.ScreenToWorldPoint( screenLoc );
		Vector3 z = anim.transform.position;
		screenLoc.z = z.z;
		anim.transform.position = screenLoc;

		anim.ResetAnimations();
		// startup Frames
		anim.IsRealtimeTimer = true;
		float next = anim.AddAnimation(0, new MSA_Zoom(coin, coin.transform.localScale, Vector3.zero, 0.25f));
		next += anim.AddAnimation(0, new MSA_ActivateGameObject(activeCoin, true));
		anim.AddAnimation(0, new MSA_Zoom(anim.gameObject, transform.localScale*.5f, transform.localScale*4f, 0.25f));
		next += anim.AddAnimation(next/2, new MSA_Move(anim.gameObject, screenLoc, startLocation, false, Utils.TimeToTravel(screenLoc, startLocation, 70)));
		next += anim.AddAnimation(next-.3f, new MSA_Zoom(anim.gameObject, transform.localScale*4, transform.localScale, 0.25f));
		next += anim.AddAnimation(next, new MSA_ActivateGameObject(activeCoin, false));
		next += anim.AddAnimation(next, new MSA_Destroy(coin));
		next += anim.AddAnimation(next, new MSA_Callback( AnimationCallback, null ));
		anim.gameObject.SetActive(true);
		anim.BeginAnimation();
	}
	
	void AnimationCallback( object obj )
	{
		if( !gold )
			Wallet.Instance.InGameCoins    += coinValue;
		else
			Wallet.Instance.PurchasedCoins += GameState.Instance.CoinDoubler(coinValue);
	}
}
