/*
 * Fills a player profile panel with the social-network picture, purchased coins, score, XP and the
 * current island and reef names. Nothing is filled when social networking is absent.
 */
using UnityEngine;

public class FacebookPlayerViewer : MonoBehaviour {
	
	public CCText coins;
	public CCText score;
	public LocalizeText islandName;
	public LocalizeText reefName;
	public GameObject image;
	
	void Start () {
		if (SocialNetworking.Instance == null) {
			return;
		}
		
		if (SocialNetworking.Instance.Player.image != null) {
			image.renderer.material.mainTexture = SocialNetworking.Instance.Player.image;
		}
		coins.Text = Localize.FormatInt((int)Wallet.Instance.PurchasedCoins);
		score.Text = "Score: " + Localize.FormatInt(GameDatabase.Instance.LifetimeScore) + "   XP: " + Localize.FormatInt(GameDatabase.Instance.XP);

		Database user = GameDatabase.Instance.UserDB;
		// Both IDs default to 1 and build text IDs: island 2 and set 3 give "Level2_3" and
		// "Island2".
		int islandID = user.GetIntValue("mudhen", 1);
		int setID = user.GetIntValue("passengerpigeon", 1);
		
		if (reefName != null) {
			reefName.SetTextID("Level" + islandID + "_" + setID, string.Empty);
		}
		
		if (islandName != null) {
			islandName.SetTextID("Island" + islandID);
		}
	}

}
