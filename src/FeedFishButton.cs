/*
 * A button that feeds the selected fish: each press costs 25 purchased coins and closes the
 * dialog. Its image takes the material named by the selected item's database entry.
 */
using UnityEngine;

public class FeedFishButton : PushButton {

	public GameObject image;
	public override void InitializeButtonState ()
	{
		// With nothing selected, or no ReefBuildObject on it, the base initialization is skipped.
		if (ReefBuilder.Instance.CurrentSelectedObject == null)
			return;
		
		ReefBuildObject rbo = ReefBuilder.Instance.CurrentSelectedObject.GetComponent<ReefBuildObject>();
		if (rbo == null)
			return;
		
		image.renderer.material = MaterialManagement.Instance.FindMaterial(rbo.ItemDatabase.GetStringValue("materialname"));
		base.InitializeButtonState ();
	}

	public override void DoButtonAction ()
	{
		if (ReefBuilder.Instance.CurrentSelectedObject == null)
			return;
		FishBehavior fb = ReefBuilder.Instance.CurrentSelectedObject.GetComponent<FishBehavior>();
		if (fb != null) {
			fb.FeedFish++;
			// Once the fish can no longer be fed, this press also counts toward the feed-five-fish
			// achievement.
			if (!fb.CanFeedFish)
				SelviroAchievements.Instance.Feed5Fish.Count++;
			
			
			// Coins are charged only when a FishBehavior was found.
			Wallet.Instance.PurchasedCoins -= 25;
			
			DialogController.CloseParentDialog(gameObject);
			
		}
		base.DoButtonAction();
	}
}
