/*
 * Applies the chosen display mode when the options dialog closes. In standalone builds with
 * fullscreen on, it switches to the DisplayModeViewer's selected resolution if the screen is
 * windowed or at a different size. With fullscreen off while the screen is fullscreen, it drops to
 * a 1280x720 window. It then saves the user database before the base close action.
 */
using UnityEngine;

public class SaveUserOptions : CloseDialogButton 
{
	public GameObject lowResolutionPrefab;

	public override void DoButtonAction ()
	{
		if( Utils.IsStandalone && GameDatabase.Instance.GetUserOption("fullscreen") )
		{
			DisplayModeViewer viewer = FindObjectOfType(typeof( DisplayModeViewer )) as DisplayModeViewer;
			if( viewer != null )
			{
				if( Screen.fullScreen == false ||
					(viewer.SelectedDisplay.ScreenResolution.width != Screen.width || viewer.SelectedDisplay.ScreenResolution.height != Screen.height )
					) 
				{
					Debug.LogError("Setting resolution to " + viewer.SelectedDisplay.ScreenResolution.width + "x" + viewer.SelectedDisplay.ScreenResolution.height);
					bool lowResolution = false;
					// Low resolution means the longer side is under 1024: 800x600 is low, while
					// 1024x768 is not.
					if(viewer.SelectedDisplay.ScreenResolution.width > viewer.SelectedDisplay.ScreenResolution.height)
					{
						lowResolution = viewer.SelectedDisplay.ScreenResolution.width < 1024;
					}
					else
					{
						lowResolution = viewer.SelectedDisplay.ScreenResolution.height < 1024;
					}
					
					if(lowResolution)
					{
						// A low resolution is not applied here. A confirmation prefab receives it,
						// and the base action runs from the callback, so the save below is skipped
						// on this path.
						CenterDialogController.Instance.Instantiate(lowResolutionPrefab, (obj) =>
						{
							LowResolutionButton button = obj.GetComponentInChildren<LowResolutionButton>();
							if(button != null)
							{
								button.SetResolution(viewer.SelectedDisplay.ScreenResolution);
							}
							base.DoButtonAction();
						});
						return;
					}
					else
					{
						ScreenManager.SetResolution(viewer.SelectedDisplay.ScreenResolution.width, viewer.SelectedDisplay.ScreenResolution.height, true );
					}
					
				}
			}
		}
		
		if ( !GameDatabase.Instance.GetUserOption("fullscreen") && Screen.fullScreen )
		{
			ScreenManager.SetResolution(1280, 720, false );
		}
		GameDatabase.Instance.Save(false);
		
		base.DoButtonAction ();
	}
}
