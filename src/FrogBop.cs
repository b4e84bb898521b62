using UnityEngine;

/// <summary>
/// Implements a frog which the player/customer can jump on for a reward.
/// </summary>
/// <remarks>
/// This only implements the reward per level.
/// If you are designing a more detailed reward system, please check <see cref="RewardsMgr"/>.
/// </remarks>
public class FrogBop : GuiObject
{
	public Animation animate = null;
	public GameObject coinsPrefab;
	public int numCoinsToDrop = 20;
	public float dropRate = 2.0f;
	float lastDrop = 0;
		
	bool dropping = false;

	/// <summary>
	/// Raised when the player inputs a press over the <see cref="GuiObject"/> for the first time.
	/// </summary>
	public override void OnInputPress()
	{
		var m = GetComponent<FishBehavior>();
		
		// Only frogs that have FishBehavior react; the press is saved straight away, so after a
		// reload Start removes the frog even if coins were still dropping.
		if(m != null)
		{
			m.state = FishBehavior.State.SwimTo;
			animate.CrossFade("Swim");
			dropping = true;
			lastDrop = Time.realtimeSinceStartup;
			SelviroAchievements.Instance.FrogBop.Count ++;
			string levelId = LevelState.Instance.GetLevelID("frogbop");
			MetaGameController.Instance.IslandSaveDB.SetBoolValue(levelId, true);
		}
		
		base.OnInputPress();
	}

	void Start()
	{
		string levelId = LevelState.Instance.GetLevelID("frogbop");

		if(MetaGameController.Instance.IslandSaveDB.GetBoolValue(levelId, false) == true)
		{
			DestroyObject(gameObject);
		}
	}
	
	void Update()
	{
		if(dropping == false || numCoinsToDrop == 0 || coinsPrefab == null)
			return;
		// Real time is used, so dropping keeps its pace even if timeScale changes.
		if(Time.realtimeSinceStartup - lastDrop < dropRate)
			return;
		
		lastDrop = Time.realtimeSinceStartup;
		Instantiate(coinsPrefab, transform.position, coinsPrefab.transform.rotation);
		
		numCoinsToDrop --;
	}
}
