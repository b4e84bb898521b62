using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Registry of the achievements (created on first use, like MissionManager). Items register
/// themselves; the game's listener is told when one is updated or awarded. There is no platform
/// achievement screen here, so the game's own viewer is used.
/// </summary>
public class AchievementManager
{
	public delegate void AchievementCallback(AchievementItem item);

	static AchievementManager s_mgr = null;

	List<AchievementItem> achievements = new List<AchievementItem>();
	AchievementCallback awardedCallback;
	AchievementCallback updatedCallback;

	public static AchievementManager Instance
	{
		get
		{
			if (s_mgr == null)
			{
				s_mgr = new AchievementManager();
			}
			return s_mgr;
		}
	}

	/// <summary>
	/// An item with the same name replaces the one registered before.
	/// </summary>
	public void RegisterAchievement(AchievementItem item)
	{
		for (int i = 0; i < achievements.Count; i++)
		{
			if (achievements[i].Name == item.Name)
			{
				achievements[i] = item;
				return;
			}
		}
		achievements.Add(item);
	}

	/// <summary>
	/// The callbacks replace those given before (the owner registers again each time it starts).
	/// </summary>
	public void RegisterCallbacks(AchievementCallback awarded, AchievementCallback updated)
	{
		awardedCallback = awarded;
		updatedCallback = updated;
	}

	public void NotifyAwarded(AchievementItem item)
	{
		Utils.Log("Achievement awarded: " + item.Name);
		if (awardedCallback != null)
		{
			awardedCallback(item);
		}
	}

	public void NotifyUpdated(AchievementItem item)
	{
		if (updatedCallback != null)
		{
			updatedCallback(item);
		}
	}

	/// <summary>
	/// By item name ("achEelBop") or by its key without the "ach" prefix ("EelBop"), ignoring
	/// case; null when there is none.
	/// </summary>
	public AchievementItem FindAchievement(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return null;
		}
		string key = name.ToLower();
		foreach (AchievementItem item in achievements)
		{
			string itemName = item.Name.ToLower();
			if (itemName == key || itemName == "ach" + key)
			{
				return item;
			}
		}
		return null;
	}

	public int GetNumAchievements()
	{
		return achievements.Count;
	}

	/// <summary>
	/// Awarded ones first, then by progress; otherwise the registration order is kept.
	/// </summary>
	public void SortAchievements()
	{
		List<AchievementItem> sorted = new List<AchievementItem>();
		foreach (AchievementItem item in achievements)
		{
			int index = sorted.Count;
			while (index > 0 && SortValue(sorted[index - 1]) < SortValue(item))
			{
				index--;
			}
			sorted.Insert(index, item);
		}
		achievements = sorted;
	}

	static float SortValue(AchievementItem item)
	{
		AchievementItemProgressive p = item as AchievementItemProgressive;
		if (p != null)
		{
			return p.Progress;
		}
		return item.IsAwarded ? 1f : 0f;
	}

	public void EnumerateAchievements(AchievementCallback callback)
	{
		foreach (AchievementItem item in achievements.ToArray())
		{
			callback(item);
		}
	}

	/// <summary>
	/// Writes every count to the database (GameDatabase calls this before saving).
	/// </summary>
	public void UpdateAchievementData()
	{
		foreach (AchievementItem item in achievements)
		{
			AchievementItemProgressive p = item as AchievementItemProgressive;
			if (p != null)
			{
				p.Flush();
			}
		}
	}

	/// <summary>
	/// No platform achievement screen is available.
	/// </summary>
	public bool CanShowAchievements
	{
		get { return false; }
	}

	public void ShowAchievements()
	{
		Utils.Log("AchievementManager: no platform achievement screen");
	}
}
