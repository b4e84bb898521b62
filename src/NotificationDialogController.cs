/*
 * Dialog that shows one notification and closes itself after duration. Awake publishes the
 * instance as Instance, and SetNotification fills the texts and icon, opens the dialog and
 * schedules CloseNotification.
 */
using UnityEngine;

public class NotificationDialogController : DialogController
{
    public LocalizeText titleText;

    public LocalizeText description;

    public GameObject image;

    private static NotificationDialogController s_ndc;

    public float duration = 2f;

    public static NotificationDialogController Instance
    {
        get { return s_ndc; }
    }

    void CloseNotification()
    {
        IsOkToClose = true;
        CloseDialog();
    }
    
    public void SetNotification(string titleID, string descriptionID, Material icon)
    {
        if (titleText)
        {
            titleText.SetTextID(titleID, string.Empty);
        }

        if ( description )
        {
            description.SetTextID( descriptionID, string.Empty );
        }

        if ( image )
        {
            image.renderer.sharedMaterial = icon;
        }

        // Cancelling first makes a new notification restart the timer, so the earlier pending
        // close cannot shut it early.
        CancelInvoke("CloseNotification");
        IsOkToClose = false;
        OpenDialog();

        // Invoke counts scaled time, so multiplying by timeScale keeps the delay near duration in
        // real seconds: 2 at timeScale 0.5 waits 1 scaled second, about 2 real ones.
        Invoke("CloseNotification", duration * Time.timeScale);
    }

    void Awake()
    {
        s_ndc = this;
        IsOkToClose = false;
    }
}
