/*
 * Push button that closes every open dialog and loads the scene named by sceneName. At start it
 * removes itself when its requirement is not met.
 */
using UnityEngine;

public class LoadSceneButton : PushButton
{
    public enum Requires
    {
        Nothing = 0,
        StoreIAP = 1,
        StorePromotions = 2,
        Facebook = 3,
        PlayerProfiles = 4,
        FreeToPlay = 5,
        Premium = 6,
        Freemium = 7
    }
    
    public Requires requirements = Requires.Nothing;

    public string sceneName;

    public override void DoButtonAction()
    {
        // Hover ends and dialogs close before the level load; base.DoButtonAction, which plays the
        // click sound, runs last.
        OnHoverEnd();
        DialogController.CloseAllDialogs ();
        Application.LoadLevel(sceneName);
        base.DoButtonAction();
    }

    public override void InitializeButtonState()
    {
        if (requirements == Requires.Nothing)
            return;

        //handle IAP requirements
        if (requirements == Requires.StoreIAP
            || requirements == Requires.FreeToPlay
            || requirements == Requires.Freemium)
        {
            // StoreIAP, FreeToPlay and Freemium all need a store that supports IAP, and FreeToPlay
            // and Freemium also need their matching application state, so either check can destroy
            // the button. StorePromotions, Facebook and PlayerProfiles have no check here.
            if (Store.Instance == null
                || !Store.Instance.CanSupportFeature(Store.StoreCapabilities.IAP))
            {
                DestroyObject(gameObject);
            }

        }
        if (requirements == Requires.FreeToPlay
            && !ApplicationState.IsFreeToPlay)
        {
            DestroyObject( gameObject );
        }

        if (requirements == Requires.Freemium
            && !ApplicationState.IsFreemium)
        {
            DestroyObject( gameObject );
        }

        if (requirements == Requires.Premium
            && !ApplicationState.IsPremium)
        {
            DestroyObject( gameObject );
        }

        base.InitializeButtonState ();
    }
}
