/*
 * Implements one button in a play-mode picker. Pressing it can switch the game-wide play mode,
 * refresh a shared description text, close open dialogs and hand controller focus to a dialog
 * toggle, in that order. Hovering previews this button's own mode. Every mode except Standard can
 * be selected only when IsEnabled, which reads the premium and buy-wall state each time it is
 * checked; InitializeButtonState uses the same check to show a locked icon.
 */
using UnityEngine;

public class PlayStyleButton : PushButton
{
    public GameState.PlayMode playMode;
    public LocalizeText description;
    public GameObject icon;
    public Material standardIcon;
    public Material lockedIcon;

    public override void DoButtonAction()
    {
        // Standard is applied unconditionally. Any other mode is applied only when IsEnabled, so
        // pressing a locked button leaves CurrentPlayMode as it was.
        switch (playMode)
        {
            case GameState.PlayMode.Standard:
                GameState.Instance.CurrentPlayMode = playMode;
                break;
            case GameState.PlayMode.DavyJones:
                if (IsEnabled)
                {
                    GameState.Instance.CurrentPlayMode = GameState.PlayMode.DavyJones;
                }
                break;
            case GameState.PlayMode.RoughSeas:
                if (IsEnabled)
                {
                    GameState.Instance.CurrentPlayMode = GameState.PlayMode.RoughSeas;
                }
                break;
            case GameState.PlayMode.IntoTheDeep:
                if (IsEnabled)
                {
                    GameState.Instance.CurrentPlayMode = GameState.PlayMode.IntoTheDeep;
                }
                break;
            case GameState.PlayMode.SecureBooty:
                if (IsEnabled)
                {
                    GameState.Instance.CurrentPlayMode = GameState.PlayMode.SecureBooty;
                }
                break;
            case GameState.PlayMode.ComingStorm:
                if (IsEnabled)
                {
                    GameState.Instance.CurrentPlayMode = GameState.PlayMode.ComingStorm;
                }
                break;
            case GameState.PlayMode.GreenSeas:
                if (IsEnabled)
                {
                    GameState.Instance.CurrentPlayMode = GameState.PlayMode.GreenSeas;
                }
                break;
        }

        // This switches on the mode now in effect, not on playMode. After a refused press the
        // description goes back to the mode still selected: for example, with Standard current,
        // pressing a locked RoughSeas button shows ClearSailingDesc.
        switch (GameState.Instance.CurrentPlayMode)
        {
            case GameState.PlayMode.Standard:
                description.SetTextID ("ClearSailingDesc");
                break;
            case GameState.PlayMode.DavyJones:
                description.SetTextID ("DavyJonesDesc");
                break;
            case GameState.PlayMode.RoughSeas:
                description.SetTextID ("RoughDesc");
                break;
            case GameState.PlayMode.IntoTheDeep:
                description.SetTextID ("DeepDesc");
                break;
            case GameState.PlayMode.SecureBooty:
                description.SetTextID ("SecureDesc");
                break;
            case GameState.PlayMode.ComingStorm:
                description.SetTextID ("ComingStormdesc");
                break;
            case GameState.PlayMode.GreenSeas:
                description.SetTextID ("GreenSeasDesc");
                break;
		}
		// Dialogs are closed before focus moves, so focus lands on the toggle after the dialogs
		// are gone.
		DialogController.CloseAllDialogs();

        // If no ToggleDialogButton is found, controller focus stays where it was.
        ToggleDialogButton toggle = FindObjectOfType(typeof(ToggleDialogButton)) as ToggleDialogButton;
        if (toggle)
            GuiManager.Instance.ControllerFocus = toggle.gameObject;
			
        base.DoButtonAction();
    }
	public override void OnHoverStart() {
		// Hover describes this button's own mode whether it is locked or not, so a player can read
		// about a locked mode before buying.
		switch(playMode) {
		
		case GameState.PlayMode.Standard:
			description.SetTextID ("ClearSailingDesc");
			break;
		case GameState.PlayMode.DavyJones:
			description.SetTextID ("DavyJonesDesc");
			break;
		case GameState.PlayMode.RoughSeas:
			description.SetTextID ("RoughDesc");
			break;
		case GameState.PlayMode.IntoTheDeep:
			description.SetTextID ("DeepDesc");
			break;
		case GameState.PlayMode.SecureBooty:
			description.SetTextID ("SecureDesc");
			break;
		case GameState.PlayMode.ComingStorm:
			description.SetTextID ("ComingStormdesc");
			break;
		case GameState.PlayMode.GreenSeas:
			description.SetTextID ("GreenSeasDesc");
			break;
		}
		
		base.OnHoverStart ();
	}

	/// <summary>
	/// True for a premium game, or for a free-to-play build whose BuyWall config flag is false.
	/// Otherwise it is false, which locks every mode except Standard.
	/// </summary>
	private bool IsEnabled {
		get {
			if (GameDatabase.Instance.IsGamePremium)
			{
				return true;
			}
			if (ApplicationState.IsFreeToPlay && !Config.GetBool("BuyWall").Value) {
				return true;
			}
			return false;
		}
	}

    public override void InitializeButtonState()
    {
        // This only ever assigns lockedIcon. An enabled button keeps whatever material its icon
        // already has.
        switch (playMode)
        {
            case GameState.PlayMode.Standard:
            // Always enabled
                break;
            case GameState.PlayMode.DavyJones:
                if (!IsEnabled)
                {
                    icon.renderer.sharedMaterial = lockedIcon;
                }
                break;
            case GameState.PlayMode.RoughSeas:
                if (!IsEnabled)
                {
                    icon.renderer.sharedMaterial = lockedIcon;
                }
                break;
            case GameState.PlayMode.IntoTheDeep:
                if (!IsEnabled)
                {
                    icon.renderer.sharedMaterial = lockedIcon;
                }
                break;
            case GameState.PlayMode.SecureBooty:
                if (!IsEnabled)
                {
                    icon.renderer.sharedMaterial = lockedIcon;
                }
                break;
            case GameState.PlayMode.ComingStorm:
                if (!IsEnabled)
                {
                    icon.renderer.sharedMaterial = lockedIcon;
                }
                break;
            case GameState.PlayMode.GreenSeas:
                if (!IsEnabled)
                {
                    icon.renderer.sharedMaterial = lockedIcon;
                }
                break;
        }

        // The base state is initialised after the icon material has been chosen.
        base.InitializeButtonState();
    }
}
