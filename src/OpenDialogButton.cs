/*
 * Push button that opens a dialog: mobileDialog on mobile devices and dialog elsewhere, optionally
 * after closing other dialogs. With create set, the chosen object is instantiated through
 * CenterDialogController; otherwise the DialogController on the referenced object is opened. At
 * start the button destroys itself when its store or application-state requirement fails.
 */
using UnityEngine;

public class OpenDialogButton : PushButton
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

    public GameObject dialog;

    public GameObject mobileDialog;

    public bool create;
    public bool center;
    public bool closeOtherDialogs;
    
    public override void DoButtonAction()
    {
        OnHoverEnd();

        if ( closeOtherDialogs )
        {
            DialogController.CloseAllDialogs();
        }

        // Each field falls back to the other, so setting only one serves both platforms; the
        // copied reference stays stored in the field.
        if ( mobileDialog == null )
        {
            mobileDialog = dialog;
        }

        if ( dialog == null )
        {
            dialog = mobileDialog;
        }

        if ( Utils.IsMobileDevice )
        {
            OpenDialog(mobileDialog);
        }
        else
        {
            OpenDialog(dialog);
        }
        
        base.DoButtonAction();
    }

    public void OpenDialog( GameObject dialogObject )
    {
        if (create)
        {
            GameObject parentObject = null;
            
            if (center && CenterDialogController.Instance)
            {
                parentObject = CenterDialogController.Instance.gameObject;
            }
            
            CenterDialogController.Instance.Instantiate(dialogObject, null);
        }
        else
        {
            // An object with no DialogController is left alone.
            DialogController dlgCtrl = dialogObject.GetComponent(typeof(DialogController)) as DialogController;
            if (dlgCtrl)
                dlgCtrl.OpenDialog();
        }
    }

    public override void InitializeButtonState()
    {
        //if no requirements exist then get out
        if (requirements == Requires.Nothing)
            return;
        if (requirements == Requires.StoreIAP
            || requirements == Requires.FreeToPlay
            || requirements == Requires.Freemium)
        {
            // Same rules as LoadSceneButton: IAP-based requirements need store IAP support,
            // FreeToPlay, Freemium and Premium also need their state flag, and the remaining
            // values pass unchecked.
            if (Store.Instance == null
                || !Store.Instance.CanSupportFeature(Store.StoreCapabilities.IAP))
            {
                // DestroyObject defers the actual destruction, so base.InitializeButtonState below
                // still runs.
                DestroyObject(gameObject);
            }
        }
        if (requirements == Requires.FreeToPlay && !ApplicationState.IsFreeToPlay)
        {
            DestroyObject( gameObject );
        }

        if (requirements == Requires.Freemium && !ApplicationState.IsFreemium)
        {
            DestroyObject( gameObject );
        }

        if (requirements == Requires.Premium && !ApplicationState.IsPremium)
        {
            DestroyObject( gameObject );
        }

        base.InitializeButtonState();
    }

}
