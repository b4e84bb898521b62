/*
 * Opens an external URL on click. It uses the URL field, or the config value named by ConfigURL
 * when that field is empty.
 */
using UnityEngine;

public class OpenURLButton : PushButton
{
    public string URL;

    public string ConfigURL;

    public override void DoButtonAction()
    {
        if (!string.IsNullOrEmpty(URL))
        {
            Application.OpenURL(URL);
        }
        else if (!string.IsNullOrEmpty( Config.GetString (ConfigURL, string.Empty).Value))
        {
            Application.OpenURL( Config.GetString (ConfigURL, string.Empty).Value);
        }
        base.DoButtonAction();
    }

    public override void InitializeButtonState()
    {
        // With neither source set, the button is deactivated at start and not shown.
        if (string.IsNullOrEmpty(URL) && string.IsNullOrEmpty(Config.GetString (ConfigURL, string.Empty).Value) )
        {
            gameObject.SetActive( false );
        }
        base.InitializeButtonState();
    }
}
