/*
 * One plaque in a friends' high-score list. SetupFriend fills its rank, name, score and picture.
 * Update shows the rope only while the plaque hangs below disableRopeY.
 */
using UnityEngine;

public class HighScoreFriendViewer : MonoBehaviour {
	
	public CCText nameText, scoreText, rankText;
	public GameObject image;
	public GameObject ropeObject;
	public float disableRopeY = -0.7212f;

	
	// Update is called once per frame
	void Update()
	{
		// With the defaults, a plaque at the list's raised height of -0.12 hides its rope, and one
		// lowered to -0.74 shows it.
		ropeObject.SetActive(gameObject.transform.localPosition.y < disableRopeY);
	}
	
	public void SetupFriend(int rank, SocialNetworking.Friend friend)
	{
		// The score comes from the friend's own database, for the island, level and play mode
		// currently in GameState.
		scoreText.Text = Localize.FormatInt(
			GameDatabase.Instance.GetHighLevelScore(
				friend.DB,
				GameState.Instance.CurrentIsland,
				GameState.Instance.CurrentLevel,
				GameState.Instance.CurrentPlayMode
			)
		);
		nameText.Text = friend.name;
		rankText.Text = rank.ToString();
		image.renderer.material.mainTexture = friend.image;
	}
}
