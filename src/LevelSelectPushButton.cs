/*
 * A level-select push button that dispatches its ButtonAction to LevelSelectUI, scene loading, app
 * exit or a replay dialog. DoUpdateButtonState enables Play and hides or shows the island arrows
 * each time the state refreshes.
 */
using UnityEngine;

[AddComponentMenu("User Interfaces/SelviRo/Level Select/Push Button")]
public class LevelSelectPushButton : PushButton 
{
	public enum ButtonAction {
		MoveIslandPrevious,
		MoveIslandNext,
		Play,
		Store,
		MainMenu,
		Options,
		ExitGame,
		None,
	};
	public LevelSelectPushButton.ButtonAction buttonAction = LevelSelectPushButton.ButtonAction.None;
	
	// in case of a replay dialog
	public GameObject replayDialog = null;

	#region InheritedPushButton
	
	public override void DoButtonAction()
	{
		switch ( this.buttonAction )
		{
		case ButtonAction.MoveIslandNext:
			LevelSelectUI.Instance.MoveIslandNext();
			break;

		case ButtonAction.MoveIslandPrevious:
			LevelSelectUI.Instance.MoveIslandPrevious();
			break;
				
		case ButtonAction.ExitGame:
			Utils.Log("User pressed exit game button");
			Application.Quit();
			break;

		case ButtonAction.MainMenu:
			
			// The MenuLevel config entry defaults to MainMenu. An empty value logs an error and
			// loads nothing.
			DatabaseString menuLevel = Config.GetString("MenuLevel", "MainMenu");
			if ( !string.IsNullOrEmpty(menuLevel.Value) )
			{
				LevelLoader.Instance.LoadLevel(menuLevel.Value, 0.5f);
			}
			else
			{
				Utils.LogError("You forgot to overload LoadMainMenu");
			}
			break;

		case ButtonAction.Play:
			// show dialog if there is a save game
			if(replayDialog && GameDatabase.Instance.HasLevelSaveInformation)
			{
				Debug.Log("Instantiate replay dialog");
				// Without a replayDialog assigned, or without saved level data, the level starts
				// directly.
				CenterDialogController.Instance.Instantiate(replayDialog);
			}
			else
				LevelSelectUI.Instance.PlayLevel();
			
			break;
			
		case ButtonAction.Options:
			break;
		}
	}
		
	
	/// <summary>
	/// Play follows CanPlay. The arrows are both hidden and made inactive when moving that way is
	/// not possible; a button without a renderer is only made inactive. The base update runs last.
	/// </summary>
	public override void DoUpdateButtonState() 
	{
		switch ( this.buttonAction )
		{
		case ButtonAction.Play:
			// Only active if on unlocked island
			Active = LevelSelectUI.Instance.CanPlay;
			break;

		case ButtonAction.MoveIslandNext:
			if ( renderer != null)
			{
				renderer.enabled = LevelSelectUI.Instance.CanMoveNext;
			}
			Active = LevelSelectUI.Instance.CanMoveNext;
			break;

		case ButtonAction.MoveIslandPrevious:
			if ( renderer != null)
			{
				renderer.enabled = LevelSelectUI.Instance.CanMovePrev;
			}
			Active = LevelSelectUI.Instance.CanMovePrev;
			break;
		}
		
		base.DoUpdateButtonState();
	}
	#endregion
}
