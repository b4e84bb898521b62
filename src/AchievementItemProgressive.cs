using UnityEngine;

/// <summary>
/// A counting achievement, awarded when Count reaches its maximum. The count lives in a
/// DatabaseInt, which writes to the database only when AchievementManager flushes it before a
/// save. Creating one registers it with AchievementManager.
/// </summary>
public class AchievementItemProgressive : AchievementItem
{
	public enum ImageType
	{
		Normal,
		Locked
	}

	int max;
	DatabaseInt progress;

	public AchievementItemProgressive(string name, string awardKey, string titleKey, string descKey, string lockedTitleKey, string lockedDescKey,
									  int max, DatabaseInt progress)
		: base(name, awardKey, titleKey, descKey, lockedTitleKey, lockedDescKey)
	{
		this.max = max;
		this.progress = progress;

		// A new instance of an item already registered (its owner started again in another scene)
		// keeps the count not yet flushed.
		AchievementItemProgressive previous = AchievementManager.Instance.FindAchievement(name) as AchievementItemProgressive;
		if (previous != null && previous.Name == name)
		{
			progress.Value = previous.Count;
		}
		AchievementManager.Instance.RegisterAchievement(this);
	}

	/// <summary>
	/// Kept between 0 and Total; reaching Total awards it once, later changes are ignored.
	/// </summary>
	public int Count
	{
		get { return progress.Value; }
		set
		{
			if (IsAwarded)
			{
				return;
			}
			int count = Mathf.Clamp(value, 0, max);
			if (count == progress.Value)
			{
				return;
			}
			progress.Value = count;
			AchievementManager.Instance.NotifyUpdated(this);
			if (IsAwarded)
			{
				AchievementManager.Instance.NotifyAwarded(this);
			}
		}
	}

	public int Total
	{
		get { return max; }
	}

	/// <summary>
	/// 0 to 1.
	/// </summary>
	public float Progress
	{
		get { return max > 0 ? Mathf.Clamp01(Count / (float)max) : 1f; }
	}

	public override bool IsAwarded
	{
		get { return Count >= max; }
	}

	/// <summary>
	/// Normal is the award image, named by the award key (e.g. "achisland4award"); Locked is
	/// name + "locked".
	/// </summary>
	public Material GetAchievementImage(ImageType type)
	{
		if (MaterialManagement.Instance == null)
		{
			return null;
		}
		if (type == ImageType.Locked)
		{
			return MaterialManagement.Instance.FindMaterial((Name + "locked").ToLower());
		}
		return MaterialManagement.Instance.FindMaterial(AwardKey.ToLower());
	}

	/// <summary>
	/// Writes the count to the database.
	/// </summary>
	public void Flush()
	{
		progress.Flush();
	}
}
