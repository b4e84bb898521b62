/*
 * Builds a selectable list of screen resolutions. At start it clones the template item once per
 * resolution, binds each clone's DisplayViewer and selects the entry matching the current screen
 * size. It then aligns the list and scrolls toward the selection. Setting SelectedDisplay
 * recolours every entry with the selected or normal material. Layout and scroll range are
 * recomputed whenever the parent dialog opens or a tab switches.
 */
using UnityEngine;

public class DisplayModeViewer : MonoBehaviour
{
	public AutoAlign align;
	public GameObject achievementItem;
	public ScrollArea scrollArea;
	public GameObject[] modes;
	public Material selectedUserState;
	public Material normalUserState;
	private DisplayViewer selectedUser;
	
	/// <summary>
	/// The setter marks the scroll window dirty even for null, but a null value leaves the
	/// selection and materials unchanged.
	/// </summary>
	public DisplayViewer SelectedDisplay
	{
		get { return selectedUser; }
		set
		{
			scrollArea.IsVirtualWindowDirty = true;
			if(value == null)
				return;
			
			selectedUser = value;
			
			if(modes != null)
			{
				foreach(GameObject item in modes)
				{
					DisplayViewer v = item.GetComponent<DisplayViewer>();
					if(v == null)
						continue;
					
					if(v == value)
					{
						v.NormalMaterial = selectedUserState;
					}
					else
					{
						v.NormalMaterial = normalUserState;
					}
					
					v.MaterialChange();
				}
			}
		}
	}

	public void ForceRefresh()
	{
		scrollArea.IsVirtualWindowDirty = true;
	}
	
	// Use this for initialization
	void Start ()
	{
		align = GetComponent<AutoAlign>();
		
		Resolution[] resolutions = Screen.resolutions;
		
		// In the editor, fewer than ten reported resolutions are replaced by ten copies of the
		// first, with the last set to 1920x1080.
		if(Utils.IsUnityEditor)
		{
			if(resolutions.Length < 10)
			{
				resolutions = new Resolution[10];
				for(int i = 0; i < resolutions.Length; ++i)
				{
					resolutions[i] = Screen.resolutions[0];
				}
				resolutions[9].width = 1920;
				resolutions[9].height = 1080;
			}
		}
		
		modes = new GameObject[resolutions.Length];
		
		int index = 0;
		int selected = 0;
		
		// A failed clone or missing viewer leaves index unchanged, so the next resolution
		// overwrites that slot.
		for(int i = 0; i < resolutions.Length; ++i)
		{
			modes[index] = Utils.InstantiateAsChild(achievementItem, Vector3.zero, gameObject, false);
			if(modes[index] == null)
				continue;
			
			DisplayViewer v = modes[index].GetComponent<DisplayViewer>();
			if(v == null)
				continue;
			
			v.SetResolution(this, resolutions[i]);
			
			// The last entry matching the current width and height wins; with no match the first
			// entry stays selected.
			if(resolutions[i].width == Screen.width && resolutions[i].height == Screen.height)
				selected = index;
			
			modes[index].transform.localScale = achievementItem.transform.localScale;
			index++;
		}
		SelectedDisplay = modes[selected].GetComponent<DisplayViewer>();
		
		Debug.LogError("Current resolution: " + Screen.width + "x" + Screen.height);
		Debug.LogError("Selected resolution: " + SelectedDisplay.ScreenResolution.width + "x" + SelectedDisplay.ScreenResolution.height);
		
		align.AlignDyanmicObjects(ref modes);
		achievementItem.SetActive(false);
		
		scrollArea.CalculateScrollRange(align);
		// The scroll position is the selected entry's fraction of the list; for example, entry 3
		// of 10 gives T = 0.3. The guard avoids dividing by zero.
		if(index > 0)
		{
			scrollArea.T = selected / (float)index;
		}	
		
		// Prefers the parent dialog's open event and falls back to a DialogController on this
		// object.
		if(DialogController.GetParentDialog(gameObject) != null)
		{
			DialogController.GetParentDialog(gameObject).DialogOpenEvent += AlignScrollArea;
		}
		else if(GetComponent<DialogController>() != null)
		{
			GetComponent<DialogController>().DialogOpenEvent += AlignScrollArea;
		}
		
		TabManager.GetTabManager(gameObject).switchTabEvent += SwitchTabs;
	}
	
	/// <summary>
	/// Every tab index triggers the same realignment.
	/// </summary>
	void SwitchTabs(int tab)
	{
		AlignScrollArea();
	}
	
	void AlignScrollArea()
	{
		align.AlignItems();
		scrollArea.CalculateScrollRange(align);
	}
}
