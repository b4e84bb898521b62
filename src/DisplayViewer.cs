/*
 * A list entry button that shows one display resolution and passes clicks and hover changes to the
 * DisplayModeViewer that owns it. SetResolution must run before any button event, because it
 * stores the owning viewer and the resolution and installs FormatString as the text's custom
 * parser. RebuildText then asks FormatString for each placeholder key.
 */
using UnityEngine;

[AddComponentMenu("SelviRo/Graphics/Display Mode Viewer")]
public class DisplayViewer : PushButton {
	
	public LocalizeText screenResolution;
	DisplayModeViewer listViewer;
	
	Resolution res;
	
	string FormatString(ref string key) {
		if (key == "%width%") return res.width.ToString ();
		if (key == "%height%") return res.height.ToString ();
		// The ratio is matched against fixed bands rather than exact fractions, so near sizes
		// share a label: 1920x1080 gives 1.777, which is "16:9", and 1280x1024 gives 1.25, which
		// is "5:4". Ratios outside every band give "--".
		if (key == "%aspect%") {
			float aspect = (float)res.width / (float)res.height;
			if (aspect > 1.55f && aspect < 1.65f) return "16:10";
			if (aspect > 1.7f && aspect < 1.8f) return "16:9";
			if (aspect >= 1.2f && aspect < 1.26f) return "5:4";
			if (aspect >= 1.28f && aspect < 1.35f) return "4:3";
			if (aspect > 1.45f && aspect < 1.55f) return "3:2";
			if (aspect > 0.7f && aspect < 0.8f) return "3:4";
			if (aspect > 0.6f && aspect < 0.63f) return "10:16";
			if (aspect > 0.5f && aspect < 0.6f) return "9:16";
			if (aspect > 0.65f && aspect < 0.67f) return "2:3";
			return "--";
		}
		// Keys other than the three above get null.
		return null;
	}
	
	public void Refresh() {
		// Reapplies the stored viewer and resolution so the text is rebuilt.
		SetResolution(listViewer, res);
	}
	
	public void SetResolution(DisplayModeViewer view, Resolution r) {
		res = r;
		listViewer = view;
		screenResolution.CustomParser = FormatString;
		screenResolution.RebuildText ();
	}
	
	public Resolution ScreenResolution {
		get {
			return res;
		}
	}
	
	public override void DoButtonAction ()
	{
		// The selection is stored on the viewer before the base action runs.
		listViewer.SelectedDisplay = this;
		base.DoButtonAction ();
	}
	
	public override void OnHoverStart ()
	{
		listViewer.ForceRefresh ();
		base.OnHoverStart ();
	}
	
	public override void OnHoverEnd ()
	{
		listViewer.ForceRefresh ();
		base.OnHoverEnd ();
	}
}
