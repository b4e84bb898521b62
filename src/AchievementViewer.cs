/*
 * Shows one achievement: its image, title, description and progress bar come from the item. The
 * progress counter fills its placeholders through a custom parser that reads the stored item's
 * count and total.
 */
using UnityEngine;

public class AchievementViewer : MonoBehaviour {
	public GameObject image;
	public LocalizeText title;
	public LocalizeText description;
	public LocalizeText progressCounter;
	
	public ProgressBarMesh progressBar;
	private SelviroAchievementItem item;
		
	/// <summary>
	/// Resolves counter placeholders: "%achievecount%" and "%achievetotal%" give the item's Count
	/// and Total, or "0" before any item is set. Any other key returns null.
	/// </summary>
	private string FormatString(ref string key)
	{
		if(key == "%achievecount%")
		{
			if(item == null)
				return "0";
			
			return item.Count.ToString();
		}
		else if(key == "%achievetotal%")
		{
			if(item == null)
				return "0";
			
			return item.Total.ToString();
		}
		return null;
	}
	
	// Use this for initialization
	void Start () {
		progressCounter.CustomParser = FormatString;
		progressCounter.RebuildText();
	}

	public void SetAchievement(SelviroAchievementItem item)
	{
		this.item = item;
		image.renderer.material = item.GetAchievementImage(AchievementItemProgressive.ImageType.Normal);
		
		title.SetTextID(item.Title);
		description.SetTextID(item.Description);
		
		progressBar.Progress = item.Progress;
		
		// Rebuilt so the placeholders re-read the newly stored item's values.
		progressCounter.RebuildText();
	}
}
