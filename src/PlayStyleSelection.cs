/*
 * Shows the name, icon and description of whichever play mode GameState currently holds. Update
 * polls the mode every frame and rewrites the label and icon only when it differs from lastMode.
 * The description is refreshed in Start and again each time the DialogController on this same
 * object raises DialogClosedEvent, which picks up changes made by the mode buttons.
 */
using UnityEngine;

public class PlayStyleSelection : MonoBehaviour
{
    public GameObject playModeIcon;
    public LocalizeText text;
    public LocalizeText description;
    /// <summary>
    /// The mode whose label and icon were last drawn. Comparing against it keeps Update from
    /// resetting text and materials every frame.
    /// </summary>
    GameState.PlayMode lastMode;
    public Material standardIcon;
    public Material roughIcon;
    public Material davyIcon;
    public Material secureIcon;
    public Material deepIcon;
    public Material greenSeasIcon;
    public Material stormIcon;

    /// <summary>
    /// The description keys match the ones PlayStyleButton uses, so both write the same text for a
    /// given mode.
    /// </summary>
    private void UpdateDescription()
    {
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
    }

    // Use this for initialization
    void Start()
    {
        // The subscription is made only when a DialogController sits on this same GameObject;
        // otherwise the description is set once, in Start.
        DialogController controller = gameObject.GetComponent<DialogController>();
        if (controller)
            controller.DialogClosedEvent += UpdateDescription;

        // When the current mode is Standard, lastMode is forced to a different mode so that the
        // comparison in Update differs and the first call draws the Standard label and icon,
        // whatever lastMode held before.
        if (GameState.Instance.CurrentPlayMode == GameState.PlayMode.Standard)
        {
            lastMode = GameState.PlayMode.DavyJones; //HACK
        }

        // Update is called directly so that the label and icon are correct before the first frame
        // renders.
        Update();
        UpdateDescription();
    }

    // Update is called once per frame
    void Update() {

        // Only a change of mode triggers the text and material writes below.
        if (GameState.Instance.CurrentPlayMode != lastMode) {
            lastMode = GameState.Instance.CurrentPlayMode;
            switch (GameState.Instance.CurrentPlayMode) {
                case GameState.PlayMode.Standard:
                    text.SetTextID("clearsailing");
                    playModeIcon.renderer.sharedMaterial = standardIcon;
                    break;
                case GameState.PlayMode.RoughSeas:
                    text.SetTextID("rough");
                    playModeIcon.renderer.sharedMaterial = roughIcon;
                    break;
                case GameState.PlayMode.DavyJones:
                    text.SetTextID("davyjones");
                    playModeIcon.renderer.sharedMaterial = davyIcon;
                    break;
                case GameState.PlayMode.SecureBooty:
                    text.SetTextID("secure");
                    playModeIcon.renderer.sharedMaterial = secureIcon;
                    break;
                case GameState.PlayMode.GreenSeas:
                    text.SetTextID("greenseas");
                    playModeIcon.renderer.sharedMaterial = greenSeasIcon;
                    break;
                case GameState.PlayMode.ComingStorm:
                    text.SetTextID("comingstorm");
                    playModeIcon.renderer.sharedMaterial = stormIcon;
                    break;
                case GameState.PlayMode.IntoTheDeep:
                    text.SetTextID("deep");
                    playModeIcon.renderer.sharedMaterial = deepIcon;
                    break;
            }
        }
    }
}
