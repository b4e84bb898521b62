/*
 * Registers a fixed set of named tutorial items with the shared TutorialManager when Start runs,
 * then turns groups of them on or off depending on whether a ReefBuilder exists and on the user's
 * input type. The component makes itself a static singleton that persists across scene loads, and
 * other code reaches it through Instance. ShowTutorial opens the TutorialUI dialog for the
 * manager's current item when that item is unfinished, not already showing and allowed to show.
 * TutorialComplete marks the current item done, saves the game database and asks the manager for
 * the next item. Each scene load clears the current item's showing flag so the dialog can open
 * again.
 */
using UnityEngine;
using System;

// Tutorial manager for this application. The contains stuff that this particular app uses.
public class SelviroTutorial : MonoBehaviour
{
	public Material towerRock;
	public Material seaStars;
	public Material octpusButton;
	public Material towerButton;
	public Material shrimpCrabIcon;
	public Material keyboardIcon;
	public Material mouseIcon;
	public Material keyboardMouseIcon;
	public Material arrow;
	public Material zoom;

	/// <summary>
	/// Assigned in Start, so Instance is null until that has run; a later instance's Start would
	/// overwrite it.
	/// </summary>
	private static SelviroTutorial s_mgr;
	public static SelviroTutorial Instance
	{
		get { return s_mgr; }
	}

	// Store (in string) the current tutorial name for serialization.
	public string CurrentTutorial;

	/// <summary>
	/// Returns the first registered item whose Name matches exactly (case-sensitive), or null if
	/// none does. Every item is cast to SelviRoTutorialItem, so any other TutorialItem in the manager
	/// gives a null t and a NullReferenceException on the Name check.
	/// </summary>
	public SelviRoTutorialItem FindTutorialItemByName(string name)
	{
		// Stays null when no item matches, which is what the callers' null checks rely on.
		SelviRoTutorialItem tutorial = null;

		// The callback returns false once it has stored a match and true for every other item.
		TutorialManager.Instance.EnumerateItems(delegate (TutorialItem item)
		{
			SelviRoTutorialItem t = item as SelviRoTutorialItem;
			if (t.Name == name)
			{
				tutorial = t;
				return false;
			}
			else
			{
				return true;
			}
		});

		return tutorial;
	}


	// Get the first available tutorial in the level.
	public SelviRoTutorialItem GetCurrent()
	{
		// The as-cast gives null both when the manager has no current item and when that item is
		// not a SelviRoTutorialItem.
		return TutorialManager.Instance.GetCurrent() as SelviRoTutorialItem;
	}

	/// <summary>
	/// An unknown name counts as not completed, the same as a registered item that is unfinished.
	/// </summary>
	public bool IsCompleted(string name)
	{
		SelviRoTutorialItem item = FindTutorialItemByName(name);
		if (item != null)
		{
			return item.IsCompleted;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Because the object persists across scenes, this runs on every level load; clearing IsShowing
	/// lets ShowTutorial open the current item again in the new scene.
	/// </summary>
	void OnLevelWasLoaded(int level)
	{
		// If Start has not yet set the singleton there is nothing to reset.
		if (Instance == null)
			return;

		SelviRoTutorialItem item = Instance.GetCurrent();
		if (item != null)
		{
			item.IsShowing = false;
		}
	}

	// Show the tutorial message. State gets set in SelviRoTutorialItem.
	public void ShowTutorial()
	{
		// Without the UI singleton or its dialog controller the call quietly does nothing.
		if (TutorialUI.Instance == null || TutorialUI.Instance.DlgController == null)
		{
			return;
		}

		SelviRoTutorialItem item = Instance.GetCurrent();
		// All four checks must pass, so an item already marked IsShowing is skipped and repeated
		// calls do not reopen the dialog.
		if (item != null && !item.IsCompleted && !item.IsShowing && item.IsOkToShow)
		{
			TutorialUI.Instance.SetTutorialUI(item.Icon, item.Description);
			// Set before opening so the dialog uses this item's close setting.
			TutorialUI.Instance.DlgController.IsOkToClose = item.CanDialogClose;
			TutorialUI.Instance.DlgController.OpenDialog();
			// From here on ShowTutorial skips this item until OnLevelWasLoaded clears the flag.
			item.IsShowing = true;
		}
	}

	// Called to complete the current tutorial. This sets the state then moves to the next tutorial.
	public void TutorialComplete(string name)
	{
		// Returning early here means completion is not recorded at all when the dialog controller
		// is missing.
		if (TutorialUI.Instance == null || TutorialUI.Instance.DlgController == null)
		{
			return;
		}

		SelviRoTutorialItem item = Instance.GetCurrent();

		//tutorials with different names can share an event, like panning and zooming events
		if(name == null && item != null)
		{
			// A null name means "complete whatever is current", which lets one event finish
			// differently named items.
			name = item.Name;
		}

		// Only the current item can be completed, and the comparison ignores case: "M2" completes
		// item m2 only while m2 is current, and the name of any other item is ignored.
		if (item != null && 
			(item.Name.ToLower() == name.ToLower()))
		{
			// A second completion is a no-op, so the save and advance below happen once per item.
			if (item.IsCompleted)
			{
				return;
			}
			item.IsCompleted = true;
			// Completion is persisted before the manager moves on.
			GameDatabase.Instance.Save (false);
			TutorialManager.Instance.FindNextItem();

			// When no item remains, CurrentTutorial keeps the name of the last completed one.
			if (GetCurrent() != null)
			{
				CurrentTutorial = GetCurrent().Name;
			}
		}
	}

	/// <summary>
	/// Only changes IsOkToShow; names that are not registered are ignored.
	/// </summary>
	public void SetEnabledState(string name, bool state)
	{
		SelviRoTutorialItem item = FindTutorialItemByName(name);
		if (item != null)
		{
			item.IsOkToShow = state;
		}
	}

	/// <summary>
	/// False when no current item exists, otherwise true until that item is completed.
	/// </summary>
	public bool InTutorial
	{
		get 
		{
			if (this.GetCurrent() == null)
				return false;
			else 
				return !this.GetCurrent().IsCompleted;
		}
	}
			

	// This is called to enable and disable tutorials.
	public void UpdateTutorialSettings()
	{
		// Check to see if we're in the reef builder.

		bool egg = true;

		// The same ReefBuilder test is checked again below, so b1 and the r group are decided by
		// one condition.
		if (ReefBuilder.Instance != null)
		{
			// Reads the level-complete flag for (1, 1), defaulting to false. If it is set, b1 is
			// finished and hidden and egg stays true; otherwise b1 is enabled and egg becomes
			// false, which later disables r1 to r5.
			if (GameDatabase.Instance.UserDB.GetBoolValue (GameDatabase.GetLevelCompleteString (1, 1), false))
            {
				SelviRoTutorialItem item = this.FindTutorialItemByName ("b1");
				// IsCompleted is set directly here, without the save that TutorialComplete
				// performs.
				item.IsCompleted = true;
				item.IsOkToShow = false;
            }
            else
            {
				SetEnabledState ("b1", true);
				egg = false;
            }
        }
        else
        {
			SetEnabledState ("b1", false);
        }

		// With no ReefBuilder, Controller enables the c group, Mouse or PCSimulatedTouch the m
		// group, and RealTouch or Undefined the t group, each disabling the other two; any other
		// input type leaves all three unchanged, and r1 to r5 are always disabled.
		if (ReefBuilder.Instance == null)
		{
			if (UserPreferences.Instance.InputType == UserPreferences.InputStyle.Controller)
			{
				SetEnabledState("m1", false);
				SetEnabledState("m2", false);
				SetEnabledState("m3", false);
				SetEnabledState("m4", false);
				SetEnabledState("m5", false);
				SetEnabledState("m6", false);

				SetEnabledState("t1", false);
				SetEnabledState("t2", false);
				SetEnabledState("t3", false);
				SetEnabledState("t4", false);
				SetEnabledState("t5", false);
				SetEnabledState("t6", false);

				SetEnabledState("c1", true);
				SetEnabledState("c2", true);
				SetEnabledState("c3", true);
				SetEnabledState("c4", true);
				SetEnabledState("c5", true);
				SetEnabledState("c6", true);
			}

			if (UserPreferences.Instance.InputType == UserPreferences.InputStyle.Mouse || UserPreferences.Instance.InputType == UserPreferences.InputStyle.PCSimulatedTouch)
			{
				SetEnabledState("c1", false);
				SetEnabledState("c2", false);
				SetEnabledState("c3", false);
				SetEnabledState("c4", false);
				SetEnabledState("c5", false);
				SetEnabledState("c6", false);

				SetEnabledState("t1", false);
				SetEnabledState("t2", false);
				SetEnabledState("t3", false);
				SetEnabledState("t4", false);
				SetEnabledState("t5", false);
				SetEnabledState("t6", false);

				SetEnabledState("m1", true);
				SetEnabledState("m2", true);
				SetEnabledState("m3", true);
				SetEnabledState("m4", true);
				SetEnabledState("m5", true);
				SetEnabledState("m6", true);
			}

			if (UserPreferences.Instance.InputType == UserPreferences.InputStyle.RealTouch || UserPreferences.Instance.InputType == UserPreferences.InputStyle.Undefined)
			{
				SetEnabledState("m1", false);
				SetEnabledState("m2", false);
				SetEnabledState("m3", false);
				SetEnabledState("m4", false);
				SetEnabledState("m5", false);
				SetEnabledState("m6", false);

				SetEnabledState("c1", false);
				SetEnabledState("c2", false);
				SetEnabledState("c3", false);
				SetEnabledState("c4", false);
				SetEnabledState("c5", false);
				SetEnabledState("c6", false);

				SetEnabledState("t1", true);
				SetEnabledState("t2", true);
				SetEnabledState("t3", true);
				SetEnabledState("t4", true);
				SetEnabledState("t5", true);
				SetEnabledState("t6", true);
			}

			SetEnabledState("r1", false);
			SetEnabledState("r2", false);
			SetEnabledState("r3", false);
			SetEnabledState("r4", false);
			SetEnabledState("r5", false);
		}
		else
		{
			// In the ReefBuilder case the r group follows egg, so it is enabled only when level
			// (1, 1) is complete, while every input-specific group is disabled.
			SetEnabledState("r1", egg);
			SetEnabledState("r2", egg);
			SetEnabledState("r3", egg);
			SetEnabledState("r4", egg);
			SetEnabledState("r5", egg);

			SetEnabledState("m1", false);
			SetEnabledState("m2", false);
			SetEnabledState("m3", false);
			SetEnabledState("m4", false);
			SetEnabledState("m5", false);
			SetEnabledState("m6", false);

			SetEnabledState("c1", false);
			SetEnabledState("c2", false);
			SetEnabledState("c3", false);
			SetEnabledState("c4", false);
			SetEnabledState("c5", false);
			SetEnabledState("c6", false);

			SetEnabledState("t1", false);
			SetEnabledState("t2", false);
			SetEnabledState("t3", false);
			SetEnabledState("t4", false);
			SetEnabledState("t5", false);
			SetEnabledState("t6", false);
		}

		// Reset the current tutorial.
		TutorialManager.Instance.FindNextItem();
	}
		
	// Set the Singleton.
	void Start()
	{
		// Because the singleton is set in Start, scripts that read Instance earlier see null.
		s_mgr = this;
		// Persisting the object across scenes is why OnLevelWasLoaded has to reset the showing
		// flag.
		DontDestroyOnLoad(gameObject);

		// Miscellaneous Tutorials
		TutorialManager.Instance.AddTutorialItem(new SelviRoTutorialItem("b1", "fish egg", "tut_b1", false));

		// Tutorials for the Controller
		TutorialManager.Instance.AddTutorialItem(new SelviRoTutorialItem("c1", "build_ui_build_stone", "tut_c1", false));
		TutorialManager.Instance.AddTutorialItem(new SelviRoTutorialItem("c2", "build_ui_build_stone", "tut_c2", false));
		TutorialManager.Instance.AddTutorialItem(new SelviRoTutorialItem("c3", "build_ui_build_stone", "tut_c3", false));
		TutorialManager.Instance.AddTutorialItem(new SelviRoTutorialItem("c4", "build_ui_build_stone", "tut_c4", false));
		TutorialManager.Instance.AddTutorialItem(new SelviRoTutorialItem("c5", "build_ui_build_stone", "tut_c5", false));
		TutorialManager.Instance.AddTutorialItem(new SelviRoTutorialItem("c6", "build_ui_oct_normal", "tut_c6", false));

		// Tutorials for Mouse and Keyboard
		TutorialManager.Instance.AddTutorialItem(new SelviRoTutorialItem("m1", "tutorialmouse", "tut_m1", false));
		TutorialManager.Instance.AddTutorialItem(new SelviRoTutorialItem("m2", "Tutorialkeyboardmouse", "tut_m2", false));
		TutorialManager.Instance.AddTutorialItem(new SelviRoTutorialItem("m3", "Tutorialkeyboardmouse", "tut_m3", false));
		TutorialManager.Instance.AddTutorialItem(new SelviRoTutorialItem("m4", "build_ui_build_stone", "tut_m4", false));
		TutorialManager.Instance.AddTutorialItem(new SelviRoTutorialItem("m5", "build_ui_oct_normal", "tut_m5", false));
		TutorialManager.Instance.AddTutorialItem(new SelviRoTutorialItem("m6", "tutorialkeyboard", "tut_m6", false));

		// Tutorials for Touch Mode
		TutorialManager.Instance.AddTutorialItem(new SelviRoTutorialItem("t1", "build_ui_build_stone", "tut_t1", false));
		TutorialManager.Instance.AddTutorialItem(new SelviRoTutorialItem("t2", "ArrowRight", "tut_t2", false));
		TutorialManager.Instance.AddTutorialItem(new SelviRoTutorialItem("t3", "ZoomIn", "tut_t3", false));
		TutorialManager.Instance.AddTutorialItem(new SelviRoTutorialItem("t4", "build_ui_build_stone", "tut_t4", false));
		TutorialManager.Instance.AddTutorialItem(new SelviRoTutorialItem("t5", "build_ui_oct_normal", "tut_t5", false));
		TutorialManager.Instance.AddTutorialItem(new SelviRoTutorialItem("t6", "build_ui_build_stone", "tut_t6", false));

		// Tutorials for Bonus Reef
		TutorialManager.Instance.AddTutorialItem(new SelviRoTutorialItem("r1", "btn_buildreef_reg", "tut_r1", false));
		TutorialManager.Instance.AddTutorialItem(new SelviRoTutorialItem("r2", "Tutorialkeyboardmouse", "tut_r2", false));
		TutorialManager.Instance.AddTutorialItem(new SelviRoTutorialItem("r3", "ri_butterfly1", "tut_r3", false));
		TutorialManager.Instance.AddTutorialItem(new SelviRoTutorialItem("r4", "coins_10k", "tut_r4", false));
		TutorialManager.Instance.AddTutorialItem(new SelviRoTutorialItem("r5", "fish egg", "tut_r5", false));

		// Logs the input type that UpdateTutorialSettings uses to choose the enabled group.
		Debug.Log("User Input in Tutorials: " + UserPreferences.Instance.InputType);
		
		// Must run after every item is added: SetEnabledState skips names that are not yet
		// registered, and the b1 lookup in the ReefBuilder branch uses its result without a null
		// check.
		UpdateTutorialSettings();
	}
}
