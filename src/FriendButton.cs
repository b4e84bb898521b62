/*
 * A friend-list entry showing a friend's name, picture and lifetime score. When it has no friend
 * assigned, a press opens the invite dialog instead.
 */
using UnityEngine;

public class FriendButton : PushButton {
	
	public Material maleImage;
	public Material femaleImage;
	public GameObject image;
	public CCText name;
	public CCText score;
	
	private SocialNetworking.Friend friend = null;
	
	public override void DoButtonAction ()
	{
		// Filler buttons created without SetupUser have no friend, so they invite friends.
		if (friend == null) {
			SocialNetworking.Instance.InviteFriends();
		}
		base.DoButtonAction ();
	}

	public void UpdateUserData() {
		// A real picture wins. Otherwise the gender flag, when known, picks the male or female
		// material.
		if (friend.image != null) {
			image.renderer.material.mainTexture = friend.image;
		} else if (friend.male != null) {
			image.renderer.material = friend.male == true ? maleImage : femaleImage;
		}
		
		// A score of zero or less shows blank.
		if (friend.lifetimeScore > 0) {
			score.Text = Localize.FormatInt(friend.lifetimeScore);
		} else {
			score.Text = string.Empty;
		}
	}
	
	public void SetupUser(SocialNetworking.Friend friend) {
		this.friend = friend;
		name.Text = friend.name;
		score.Text = string.Empty;
		
		// Missing extra info is fetched with UpdateUserData as the callback, and the score stays
		// blank until it arrives.
		if( !friend.HasFriendExtraInfo ) {
			SocialNetworking.Instance.GetFriendExtraData(friend.userID, UpdateUserData);
		} else {
			UpdateUserData();
		}
	}

	public override void InitializeButtonState ()
	{
		base.InitializeButtonState ();
	}
}
