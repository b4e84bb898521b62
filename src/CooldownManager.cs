using UnityEngine;
using System.Collections;

/// <summary>
/// Cooldowns are keyed by tower instance ID followed by attack number; while a key exists the
/// attack is on cooldown, and a timed callback removes it.
/// </summary>
public class CooldownManager : MonoBehaviour {
	private static CooldownManager m_cd;
    private Hashtable cooldowns;
	private EventList callbackList;
	private float defaultCD = 2.0f;


	/// <summary>
	/// A manager is created on first use if none is in the scene; a manager placed in the scene
	/// gets its tables set up on first use as well.
	/// </summary>
	public static CooldownManager Instance {
		get {
			if (m_cd != null) {
				return m_cd;
			}
			m_cd = FindObjectOfType(typeof(CooldownManager)) as CooldownManager;
			if (m_cd != null) {
				if (m_cd.cooldowns == null) {
					m_cd.Setup();
				}
				return m_cd;
			}
			//doesn't exist so we have to make one
			GameObject go = new GameObject("CooldownManager");
			m_cd = go.AddComponent(typeof(CooldownManager)) as CooldownManager;
			m_cd.Setup();
			return m_cd;
		}
	}
	
	/// <summary>
	/// Duration comes from "cooldown&lt;n&gt;" in the tower type's database, default 2 s; an active
	/// cooldown is not extended and false is returned.
	/// </summary>
	public bool AddCooldown(Tower tower, int attackNumber) { //use the tower type to determine it's cooldown amount
		Database db = GameState.Instance.TowerDB.GetSubDB(tower.TypeOfTower.ToString(), false);
		float cooldownAmount = db.GetFloatValue("cooldown" + attackNumber, defaultCD);
		
		// The key joins the ID and number without a separator, so ID 12 attack 3 and ID 1 attack
		// 23 share "123".
		string key = tower.GetInstanceID().ToString() + attackNumber.ToString();
		Cooldown c = new Cooldown(cooldownAmount);
		if (cooldowns.ContainsKey(key)) {
			Debug.Log("KEY EXISTS!");
			//shouldn't happen since an attack only starts its cooldown once
			return false;
		}
		else {
			cooldowns.Add(key, c);
			callbackList.AddTimedEvent(cooldownAmount, new EventCallback(Callback), key);
		}
		return true;
	}
	
	public bool AddCooldown(Tower tower, int attackNumber, float cooldownOverride) { //use the given cooldown amount
		string key = tower.GetInstanceID().ToString() + attackNumber.ToString();
		Cooldown c = new Cooldown(cooldownOverride);
		if (cooldowns.ContainsKey(key)) {
			Debug.Log("KEY EXISTS!");
			//shouldn't happen since an attack only starts its cooldown once
			return false;
		}
		else {
			cooldowns.Add(key, c);
			callbackList.AddTimedEvent(cooldownOverride, new EventCallback(Callback), key);
		}
		return true;
	}
	
	public void Callback(object data) {
		string key = (string)data;
		cooldowns.Remove(key);
	}
	public float? GetCooldownRemaining(Tower tower, int attackNumber) {
		float? result = null;
		string key = tower.GetInstanceID().ToString() + attackNumber.ToString();
		if (cooldowns.ContainsKey(key)) {
			Cooldown cd = (Cooldown)cooldowns[key];
			// This is elapsed minus end time, so it is negative while the cooldown runs, e.g. -0.5
			// with half a second left.
			result = LevelState.Instance.GameTime - cd.endTime;
		}
		return result;
	}
	public float? GetCooldownPercentRemaining(Tower tower, int attackNumber) {
		float? result = null;
		string key = tower.GetInstanceID().ToString() + attackNumber.ToString();
		if (cooldowns.ContainsKey(key)) {
			Cooldown cd = (Cooldown)cooldowns[key];
			// Fraction left, from 1 at start to 0 at end, e.g. 1 s left of 4 gives 0.25.
			result = (cd.endTime - LevelState.Instance.GameTime) / cd.cooldown;
		}
		return result;
	}
	public float? GetTotalCooldown(Tower tower, int attackNumber) {
		Database db = GameState.Instance.TowerDB.GetSubDB(tower.TypeOfTower.ToString(), false);
		float cooldownAmount = db.GetFloatValue("cooldown" + attackNumber.ToString(), defaultCD);
		return cooldownAmount;
	}
	public bool IsOnCooldown(Tower tower, int attackNumber) {
		string key = tower.GetInstanceID().ToString() + attackNumber.ToString();
		if (cooldowns.ContainsKey(key)) {
			return true;
		}
		return false;
	}
	//Removes a cooldown
	public bool RemoveCooldown(Tower tower, int attackNumber) {
		string key = tower.GetInstanceID().ToString() + attackNumber.ToString();
		if (cooldowns.ContainsKey(key)) {
			cooldowns.Remove(key);
		}
		return false;
	}
	
	void Setup() {
		cooldowns = new Hashtable();
		callbackList = new EventList(LevelState.Instance.gameTimer);
	}
	
	void Update() {
		// Callbacks run only while the game timer runs, so cooldowns freeze while it is stopped.
		if (LevelState.Instance.gameTimer.IsTimerRunning && callbackList != null) {
			callbackList.ProcessEventList();
		}
	}
}
