using UnityEngine;

/// <summary>
/// The tutorial hint dialog: an icon and a localized description inside a dialog. Instance is null
/// in scenes without one.
/// </summary>
public class TutorialUI : MonoBehaviour
{
    public GameObject imageIcon;
    public LocalizeText text;
    public DialogController dialogController;

    static TutorialUI s_tutorialUI;

    public static TutorialUI Instance
    {
        get { return s_tutorialUI; }
    }

    /// <summary>
    /// The dialog that shows the hint; the one on this object or its children when none is set.
    /// </summary>
    public DialogController DlgController
    {
        get
        {
            if (dialogController == null)
            {
                dialogController = GetComponentInChildren<DialogController>();
            }
            return dialogController;
        }
    }

    /// <summary>
    /// Shows the hint's icon and its description text ID.
    /// </summary>
    public void SetTutorialUI(Material icon, string descKey)
    {
        if (imageIcon != null && icon != null)
        {
            imageIcon.renderer.sharedMaterial = icon;
        }
        if (text != null)
        {
            text.SetTextID(descKey);
        }
    }

    void Awake()
    {
        s_tutorialUI = this;
    }

    void OnDestroy()
    {
        if (s_tutorialUI == this)
        {
            s_tutorialUI = null;
        }
    }
}
