/*
 * Sets up the end-of-level screen. Start closes open dialogs, takes modal ownership and titles the
 * screen from the win state. It then fills the award viewers or, on a loss or when there are no
 * awards, removes the next button, and opens page 0. SetViewPage(1) later switches to the awards
 * page.
 */
using UnityEngine;

public class EndGameUI : MonoBehaviour {
	public LocalizeText title;
	public GameObject nextButton = null;
	public GameObject scoreBackground = null;
	public GameObject awardBackground = null;
	public GameObject facebookButton = null;
	public GameObject reefButton = null;
	public GameObject resetButton = null;
	public GameObject secondPageControllerFocus;
	public AutoAlign align;
	public AwardViewer[] awards;

	/// <summary>
	/// Page 0 shows the score panel and page 1 shows the awards panel. Any other value changes
	/// nothing.
	/// </summary>
	public void SetViewPage(int page)
	{
		switch (page) {
		case 0:
			scoreBackground.SetActive(true);
			awardBackground.SetActive(false);
			facebookButton.SetActive(false);
			reefButton.SetActive(false);
			break;
			
		case 1:
			scoreBackground.SetActive(false);
			awardBackground.SetActive(true);
			resetButton.SetActive(false);
			nextButton.SetActive(false);
			reefButton.SetActive(true);
			// The Facebook button is shown only if the platform can post achievements and at least
			// one achievement was earned; the enumeration just counts them.
			if (SocialNetworking.Instance != null && SocialNetworking.Instance.CanSupportFeature(SocialNetworking.Capabilities.PostAchievement)) {
				int viewCount = 0;
				LevelState.Instance.EnumAchievements( delegate( SelviroAchievementItem i ) {
					viewCount++;
				});
				facebookButton.SetActive( viewCount > 0);
			}
			// The next button is destroyed as well as hidden, so it is realigned out of the layout
			// before focus moves on.
			DestroyObject(nextButton);
			align.AlignItems();
			title.SetTextID("showawards");
			GuiManager.Instance.ControllerFocus = secondPageControllerFocus;
			break;
		}
	}
		
	void Start () {
		
		DialogController.CloseAllDialogs();
		GuiManager.Instance.InteractionMode = GuiManager.UIInteractionMode.UIInteraction;
		GuiManager.Instance.ControllerFocus = nextButton;
		GuiManager.Instance.SetModalOwner(gameObject);
		
		if (LevelState.Instance.winState == LevelState.WinState.Lost) {
			title.textID = "TryAgain";
			title.RebuildText();
		}
		
		if (LevelState.Instance.winState == LevelState.WinState.Won) {
			title.textID = "Congratulations";
			title.RebuildText();
		}
		
		// A lost level never shows awards, even if some exist. Focus falls back to the reset
		// button.
		if (!LevelState.Instance.HasAwards || LevelState.Instance.winState == LevelState.WinState.Lost) {
			DestroyObject(nextButton);
			GuiManager.Instance.ControllerFocus = resetButton;
			align.AlignItems();
		} else {
			// The index is shared by both enumerations, so achievements fill viewers first and
			// awards take what is left. With 5 viewers, 2 achievements and 1 award, slots 0 and 1
			// hold achievements, slot 2 holds the award, and slots 3 and 4 are destroyed.
			int index = 0;
			LevelState.Instance.EnumAchievements(delegate(SelviroAchievementItem i) {
				if (index < awards.Length)
					awards[index++].SetupViewer(i.GetAchievementImage(AchievementItemProgressive.ImageType.Normal), i.Title, i.Description, 0);
			});
			
			LevelState.Instance.EnumAwards(delegate(AwardItem i) {
				if (index < awards.Length)
					awards[index++].SetupViewer(i.image, i.title, i.description, i.coins);
			});
			while (index < awards.Length)
				DestroyObject (awards[index++].gameObject);
			align.AlignItems();
		}
		// The screen always opens on the score page.
		SetViewPage (0);
	}
}
