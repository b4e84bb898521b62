/*
 * Switches the end-game screen to page 1, then runs the standard push-button action.
 */
using UnityEngine;

public class AwardViewerButton : PushButton {
	public EndGameUI endGameUI;
	
	
	public override void DoButtonAction()
	{
		endGameUI.SetViewPage(1);
		base.DoButtonAction();
	}
}
