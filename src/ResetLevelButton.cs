/*
 * Deletes the current level's save sub-database from the user database, closes all dialogs and
 * restarts the level. It uses LevelSelectUI when present; otherwise it reloads the scene if a
 * LevelState exists.
 */
using UnityEngine;

public class ResetLevelButton : PushButton
{
	public override void DoButtonAction ()
	{
		Database db = GameDatabase.Instance.UserDB.GetSubDB(GameState.Instance.LevelSaveString);
			
		if(db != null) GameDatabase.Instance.UserDB.RemoveSubDB(db);
		
		DialogController.CloseAllDialogs();
		
		if(LevelSelectUI.Instance != null)
			LevelSelectUI.Instance.PlayLevel();
		else if(LevelState.Instance != null)
			Application.LoadLevel(Application.loadedLevel);
		
		base.DoButtonAction ();
	}
}
