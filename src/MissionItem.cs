using UnityEngine;

/// <summary>
/// One objective. Its progress is kept in its database (the user's objectives) under its title;
/// it completes when the progress reaches the maximum, which counts towards its achievement and
/// is announced through MissionManager. With a dependency it takes no progress and cannot be
/// activated until the dependency is completed.
/// </summary>
public class MissionItem
{
	public enum DifficultyType
	{
		Beginner,
		Intermediate,
		Advanced
	}

	Database db;
	string title;
	Material image;
	string imagePath;
	int startCount;
	int max;
	MissionItem dependency;
	AchievementItemProgressive achievement;

	bool active = false;
	bool onHold = false;
	bool okToActivate = true;
	bool completed = false;
	int managerIndex;

	public MissionItem(Database db, string title, Material image, int count, int max, DifficultyType difficulty, MissionItem dependency, AchievementItemProgressive ach)
	{
		this.image = image;
		Setup(db, title, count, max, dependency, ach);
	}

	/// <summary>
	/// The image is a material name, looked up when first shown.
	/// </summary>
	public MissionItem(Database db, string title, string imagePath, int count, int max, DifficultyType difficulty, MissionItem dependency, AchievementItemProgressive ach)
	{
		this.imagePath = imagePath;
		Setup(db, title, count, max, dependency, ach);
	}

	void Setup(Database db, string title, int count, int max, MissionItem dependency, AchievementItemProgressive ach)
	{
		this.db = db;
		this.title = title;
		this.startCount = count;
		this.max = max;
		this.dependency = dependency;
		this.achievement = ach;
		completed = ProgressCount >= max;
	}

	/// <summary>
	/// The user's database is swapped when the user changes, so a managed one is looked up again.
	/// </summary>
	Database DB
	{
		get
		{
			if (db != null && db.IsManaged)
			{
				Database current = DatabaseManager.Instance.FindDatabase(db.Name);
				if (current != null)
				{
					return current;
				}
			}
			return db;
		}
	}

	/// <summary>
	/// Text ID of the objective.
	/// </summary>
	public string Title { get { return title; } }

	public Material Image
	{
		get
		{
			if (image == null && !string.IsNullOrEmpty(imagePath) && MaterialManagement.Instance != null)
			{
				image = MaterialManagement.Instance.FindMaterial(imagePath);
			}
			return image;
		}
	}

	/// <summary>
	/// Kept between 0 and ProgressMax; reaching the maximum completes the objective. Ignored once
	/// completed and while the dependency is not completed.
	/// </summary>
	public int ProgressCount
	{
		get { return DB.GetIntValue(title, startCount); }
		set
		{
			if (IsCompleted || (dependency != null && !dependency.IsCompleted))
			{
				return;
			}
			int count = Mathf.Clamp(value, 0, max);
			DB.SetIntValue(title, count);
			GameDatabase.Instance.Save(false);
			if (count >= max)
			{
				IsCompleted = true;
			}
		}
	}

	public int ProgressMax { get { return max; } }

	public bool IsActive
	{
		get { return active; }
		set
		{
			active = value;
			MissionManager.Instance.NotifyMissionChangeState(this);
		}
	}

	/// <summary>
	/// Set by MissionManager on the missions it has just activated; UpdateMissionList clears it.
	/// </summary>
	public bool IsOnHold
	{
		get { return onHold; }
		set { onHold = value; }
	}

	public virtual bool IsOkToActivate
	{
		get { return okToActivate && (dependency == null || dependency.IsCompleted); }
		set { okToActivate = value; }
	}

	/// <summary>
	/// Becoming completed counts one towards the achievement and tells MissionManager's award
	/// listeners.
	/// </summary>
	public virtual bool IsCompleted
	{
		get { return completed; }
		set
		{
			bool newlyCompleted = value && !completed;
			completed = value;
			if (newlyCompleted)
			{
				if (achievement != null)
				{
					achievement.Count++;
				}
				MissionManager.Instance.NotifyAwardMission(this);
			}
		}
	}

	public int MissionManagerIndex
	{
		get { return managerIndex; }
		set { managerIndex = value; }
	}

	/// <summary>
	/// Back to no progress and not completed.
	/// </summary>
	public void Reset()
	{
		completed = false;
		DB.SetIntValue(title, 0);
		GameDatabase.Instance.Save(false);
	}
}
