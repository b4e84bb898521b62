/*
 * Shows one active mission objective, found by its index, in a dialog. The text and image are
 * filled in each time the parent dialog opens, and %max% and %count% in the localized text are
 * replaced with the objective's progress.
 */
using UnityEngine;

public class ObjectiveViewer : GuiObject
{
    public int objectiveID;
    public LocalizeText description;
    public GameObject image;

    private SelviroObjectiveItem item;

    /// <summary>
    /// Called for each placeholder in the description text. It returns null for any key other than
    /// the two progress values.
    /// </summary>
    private string ParseString(ref string key)
    {
        switch (key)
        {
            case "%max%":
                return item.ProgressMax.ToString();
            case "%count%":
                return item.ProgressCount.ToString();
            default:
                return null;
        }
    }

    void Start()
    {
        // Content is built when the dialog opens, not at Start, so the mission state is current
        // each time the dialog is shown.
        DialogController.GetParentDialog(gameObject).DialogOpenEvent += new DialogController.ClosedCallback(DelayStart);
    }

    private void DelayStart()
    {
        // The "as" cast makes the result null both when there is no mission at this index and when
        // the mission is another type.
        item = MissionManager.Instance.GetActiveMissionByIndex(objectiveID) as SelviroObjectiveItem;
        if (item != null)
        {
            description.CustomParser = ParseString;

            if (item.IsCompleted)
            {
                // Completed objectives use the title key with a "_complete" suffix.
                description.SetTextID(item.Title + "_complete", string.Empty);
            }
            else
            {
                description.SetTextID(item.Title, string.Empty);
            }
            image.renderer.sharedMaterial = item.Image;
        }
        else
        {
            // With no objective, the first slot shows the all-complete message. Every other slot
            // unsubscribes and removes itself.
            if (objectiveID != 0)
            {
                DialogController.GetParentDialog(gameObject).DialogOpenEvent -= new DialogController.ClosedCallback(DelayStart);
                DestroyObject(gameObject);
                return;
            }
            description.SetTextID("obj_allcomplete", string.Empty);
        }
    }
}
