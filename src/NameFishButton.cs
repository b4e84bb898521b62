/*
 * A button inside the fish-naming dialog. It fills a text entry with the selected fish's current
 * name and shows the item's image. On press, it saves the entered name to the fish and closes the
 * dialog.
 */
using System;
using UnityEngine;

/// <summary>
/// Button to name a fish
/// </summary>
public class NameFishButton : PushButton
{
    public GameObject image;
    public GuiTextEntry text;

    /// <summary>
    /// InitializeButtonState is called once after all the buttons are instantiated, and before any update loops.
    /// </summary>
    public override void InitializeButtonState()
    {
        // With no selected reef object, setup stops here, before the base initialization.
        if (ReefBuilder.Instance.CurrentSelectedObject == null)
            return;

        ReefBuildObject rbo = ReefBuilder.Instance.CurrentSelectedObject.GetComponent<ReefBuildObject>();
        if (rbo == null)
            return;

        FishBehavior currentFish = ReefBuilder.Instance.CurrentSelectedObject.GetComponent<FishBehavior>();
        if (currentFish != null)
        {
            if (String.IsNullOrEmpty(currentFish.FishName))
            {
                text.Text = string.Empty;
            }
            else
            {
                text.Text = currentFish.FishName;
            }
        }
        else
        {
            text.Text = string.Empty;
        }

        // Keyboard text input is turned off only on real mobile devices.
        text.AcceptInput = !Utils.IsRealMobileDevice;

        // Places the text cursor after the last character of the pre-filled name.
        text.pos = text.Text.Length;

        image.renderer.material = MaterialManagement.Instance.FindMaterial(rbo.ItemDatabase.GetStringValue("materialname", string.Empty));
        
        base.InitializeButtonState();
    }


    public override void DoButtonAction()
    {
        if (ReefBuilder.Instance.CurrentSelectedObject == null)
            return;

        FishBehavior currentFish = ReefBuilder.Instance.CurrentSelectedObject.GetComponent<FishBehavior>();
        if (currentFish != null)
        {
            // The naming achievement counts only when a fish without a name gets a non-empty one.
            // Renaming a fish does not count.
            if (String.IsNullOrEmpty(currentFish.FishName) && !String.IsNullOrEmpty(text.Text))
            {
                SelviroAchievements.Instance.Name5Fish.Count++;
            }
            // An empty entry clears the fish's name.
            currentFish.FishName = text.Text;
        }
        
        DialogController.CloseParentDialog(gameObject);

        base.DoButtonAction();
    }
}
