/*
 * Button that shows a resolution in its localized label and, when pressed, applies it through
 * ScreenManager and closes its dialog.
 */
using UnityEngine;

public class LowResolutionButton : PushButton {
	
	public Resolution resolution;
    public LocalizeText text;
	/// <summary>
	/// Fills the %width% and %height% placeholders; returns null for other keys.
	/// </summary>
	private string FormatString(ref string key)
	{
		if (key == "%width%") return resolution.width.ToString();
		if (key == "%height%") return resolution.height.ToString();
		return null;
	}
	
	public void SetResolution(Resolution res)
    {
        text.CustomParser = FormatString;
		resolution = res;
        text.RebuildText();
	}
	
	public override void DoButtonAction ()
	{
		ScreenManager.SetResolution(resolution.width, resolution.height, true);
        DialogController.CloseParentDialog(gameObject);
		base.DoButtonAction ();
	}
}
