/*
 * Builds a scrollable list of achievement entries at startup. It clones the template item once per
 * achievement that AchievementManager reports, and fills each clone through its AchievementViewer.
 * It then hands the children to ScrollArea and AutoAlign and hides the template.
 */
using UnityEngine;

public class AchievementListViewer : MonoBehaviour {
	public AutoAlign align;
	public GameObject achievementItem;
	public ScrollArea scrollArea;
	
	// Use this for initialization
	void Start () {
		align = GetComponent<AutoAlign>();
		
		// The array is sized from the count before enumeration. A failed clone or missing viewer
		// does not advance index, so the next achievement overwrites that slot and trailing slots
		// can stay null.
		GameObject[] achievements = new GameObject[AchievementManager.Instance.GetNumAchievements()];
		
		int index = 0;
		AchievementManager.Instance.SortAchievements();
		AchievementManager.Instance.EnumerateAchievements(delegate(AchievementItem item) 
		{
			achievements[index] = Utils.InstantiateAsChild(achievementItem, Vector3.zero, gameObject, false);
			if(achievements[index] == null)
				return;
			
			AchievementViewer viewer = achievements[index].GetComponent<AchievementViewer>();
			if(viewer == null)
				return;
			
			viewer.SetAchievement(item as SelviroAchievementItem);
			
			achievements[index].transform.localScale = achievementItem.transform.localScale;

			index++;
		});
		
		scrollArea.VirtualizeGameObject(gameObject);
		align.AlignDyanmicObjects(ref achievements);
		// The template is hidden only after cloning, so the clones were made from an active
		// object.
		achievementItem.SetActive(false);
	}
}
