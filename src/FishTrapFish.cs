/*
 * Removes a fish trap fish from the scene on Start unless the game is premium, the fish is
 * unlocked, or no GameDatabase instance exists.
 */
using UnityEngine;

public class FishTrapFish : MonoBehaviour 
{
	public string purchasekey = string.Empty;
	
	/// <summary>
	/// Unlocked only in god mode, or in free-to-play when the store item named by purchasekey
	/// exists and is purchased.
	/// </summary>
	private bool Locked
	{
		get
		{
			// god mode
			if( UserPreferences.Instance.GodMode == true ) 
			{
				return false;
			}
			
			// handle this for Free to play (may not have been purchased yet)
			if( ApplicationState.IsFreeToPlay == true )
			{
				StoreItem item = Store.Instance.FindStoreItem( purchasekey );
				
				if( item != null && item.IsPurchased == true )
				{
					return false;
				}
			}
			
			// ok lets lock it
			return true;
		}
	}

    void Start() 
    {
            // Premium checks run before the null check, and the freemium branch tests the instance
            // itself.
            if( ApplicationState.IsPremium == true || ( ApplicationState.IsFreemium == true && GameDatabase.Instance != null && GameDatabase.Instance.IsGamePremium == true ) )
            {
                    return;
            }

            if( GameDatabase.Instance == null )
            {
                    return;
            }

            if( Locked == false )
            {
                    return;
            }

            Utils.Log( "Fish trap fish " + this.gameObject.name + " is locked" );
			Destroy (this.gameObject);
	}
}
