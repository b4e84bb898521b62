using UnityEngine;

/// <summary>
/// An achievement with its text IDs. Until it is awarded, Title and Description give the
/// locked texts.
/// </summary>
public class AchievementItem
{
	string name;
	string awardKey;
	string titleKey;
	string descKey;
	string lockedTitleKey;
	string lockedDescKey;

	public AchievementItem(string name, string awardKey, string titleKey, string descKey, string lockedTitleKey, string lockedDescKey)
	{
		this.name = name;
		this.awardKey = awardKey;
		this.titleKey = titleKey;
		this.descKey = descKey;
		this.lockedTitleKey = lockedTitleKey;
		this.lockedDescKey = lockedDescKey;
	}

	public string Name { get { return name; } }

	/// <summary>
	/// Also the name of the award image (under "achievements/").
	/// </summary>
	public string AwardKey { get { return awardKey; } }

	public virtual bool IsAwarded { get { return false; } }

	public string Title
	{
		get { return IsAwarded ? titleKey : lockedTitleKey; }
	}

	public string Description
	{
		get { return IsAwarded ? descKey : lockedDescKey; }
	}
}
