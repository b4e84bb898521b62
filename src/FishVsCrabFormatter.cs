/*
 * Supplies game values for "%key%" placeholders in localized text. Start makes this component the
 * persistent singleton and registers Parse with StringFormatter. Parse first handles the
 * metagame_total_ and metagame_found_ prefixes, then exact keys that read level, wave, wallet,
 * store and metagame state. Unknown keys give null. In edit mode several keys give fixed sample
 * values instead of reading live singletons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("SelviRo/Misc/SelviRo String Formatter")]
public class FishVsCrabFormatter : MonoBehaviour {
	static FishVsCrabFormatter s_fmt;
	public static FishVsCrabFormatter Instance {
		get { return s_fmt; }
	}
	
	static Dictionary<string, int> fy;
	
	/// <summary>
	/// The object persists across scene loads so the registered parser stays reachable.
	/// </summary>
	[ExecuteInEditMode]
	private void Start() {
		DontDestroyOnLoad(gameObject);
		s_fmt = this;
		StringFormatter.Instance.AddStringParser( Parse );
	}
	
	
	// Used by the Parse below as a temp. storage for the premium build value.
	public int premiumbuildvalue;
	
	public int PremiumBuildValue {
		get { return premiumbuildvalue; }
		set { premiumbuildvalue = value; }
	}
	
	/// <summary>
	/// Returns the text for one placeholder key, or null when the key is not handled here.
	/// </summary>
	string Parse( ref string key ) {
		// The prefix test ignores case, but the cut is positional: 16 characters are dropped from
		// the front and one from the end. For example "%metagame_total_shells%" gives "shells".
		// The key must therefore start with the prefix.
		if( key.ToLower().Contains("%metagame_total_") ) {
			string metagameObject = key.Substring(16, key.Length - 17);
			// The name is lowercased before an exact compare, so it matches only a MetagameName
			// that is itself all lowercase.
			return MetagameObjectTotal(metagameObject.ToLower());
		}
		if (key.ToLower().Contains("%metagame_found_")) {
			string metagameObject = key.Substring(16, key.Length - 17);
			return MetagameObjectFound(metagameObject.ToLower());
		}
		// Exact, case-sensitive matches from here on.
		switch( key ) {
		case "%curWave%": // current wave number
			// Outside play mode the controller singletons are not read, and "0" is shown.
			if (Application.isPlaying)
				return EnemyController.Instance.currentWave.ToString();
			else
				return "0";
			
		case "%maxWave%": // total waves in level
			if (Application.isPlaying) {
				// Coming Storm has no fixed wave count, so it shows dashes.
				if (GameState.Instance.CurrentPlayMode == GameState.PlayMode.ComingStorm)
					return "---";
				return EnemyController.Instance.maxWave.ToString();
			} else {
				return "0";
			}
			
		case "%curEggs%":	// current egg count
			return LevelState.Instance.RemainingEggs.ToString();
			
		case "%maxEggs%":	// total eggs in level
			return LevelState.Instance.StartingEggs.ToString();
			
		case "%trialcount%": // number of trial levels remaining in game
			return GameState.Instance.LevelsRemainInTrial.ToString();
			
		case "%expires%":
			return ApplicationState.Expires;
			
		case "%buildnumber%":
			return ApplicationState.VersionNumber + "." +
					ApplicationState.BuildNumber + " " +
					ApplicationState.ReleaseState;
			
		case "%coinaward%":		// the award coins at the end of a level
			return LevelState.Instance.CoinsAwarded.ToString();
			
		case "%Level Multiplier%":
			// Any play mode not listed falls through to the Secure the booty label below.
			switch (GameState.Instance.CurrentPlayMode) {
			case GameState.PlayMode.Standard: return "Standard 1x";
			case GameState.PlayMode.ComingStorm: return "Coming Storm 1.25x" ;
			case GameState.PlayMode.DavyJones: return "Davy Jones 1.5x";
			case GameState.PlayMode.GreenSeas: return "Green Seas 1.25x";
			case GameState.PlayMode.IntoTheDeep: return "Into the deep 2x" ;
			case GameState.PlayMode.RoughSeas: return "Rough Seas 1.25x";
			case GameState.PlayMode.SecureBooty: return "Secure the booty 2x";
			}
			
			return "Secure the booty 2x";
			
		case "%currentplayer%":
			return GameDatabase.Instance.CurrentUser;
			
		case "%totalscore%":
			return Localize.FormatInt(GameDatabase.Instance.LifetimeScore);
			
		case "%XP%":
			return Localize.FormatInt(GameDatabase.Instance.XP);
			
		case "%nextwavetimer%": // next wave countdown timer display
			return LevelState.Instance.WaveCountdown.ToString();
			
		case "%sandDollars%": // current game money
			// In the editor, sample amounts fill the layout.
			if (Application.isPlaying)
				return Localize.FormatInt((int)Wallet.Instance.InGameCoins);
			else
				return Localize.FormatInt(100000);
			
		case "%premiumcurrency%": // purchased coins
			if (Application.isPlaying)
				return Localize.FormatInt((int)Wallet.Instance.PurchasedCoins);
			else
				return Localize.FormatInt(999999);
			
		case "%currentHoverNormalCost%":
			return Localize.FormatInt(LevelState.Instance.CurrentHoverNormalCost);
			
		// Cost and reward keys 1 to 5 read "costN" and "rewardN" from the store's SandDollars
		// sub-database.
		case "%IAPSandDollarCost1%":
			return SandDollarCost(1);
			
		case "%IAPSandDollarCost2%":
			return SandDollarCost(2);
			
		case "%IAPSandDollarCost3%":
			return SandDollarCost(3);
			
		case "%IAPSandDollarCost4%":
			return SandDollarCost(4);
			
		case "%IAPSandDollarCost5%":
			return SandDollarCost(5);
			
		case "%IAPSandDollarReward1%":
			return SandDollarReward(1);
			
		case "%IAPSandDollarReward2%":
			return SandDollarReward(2);
			
		case "%IAPSandDollarReward3%":
			return SandDollarReward(3);
			
		case "%IAPSandDollarReward4%":
			return SandDollarReward(4);
			
		case "%IAPSandDollarReward5%":
			return SandDollarReward(5);
			
		case "%metaGameCompleted%": {
				return MetaGameController.Instance.ObjectivesCompleted.ToString();
			}
			
		case "%metaGameTotal%": {
				return MetaGameController.Instance.ObjectivesTotal.ToString();
			}
			
		case "%EggsRemainingPoints%":
			return LevelState.Instance.EggsRemainingValue.ToString();
			
		case "%CrabsKilled%":
			return LevelState.Instance.CrabsKilledValue.ToString();
			
		case "%SandDollarPoints%":
			return LevelState.Instance.SandDollarsRemainingValue.ToString();
			
		case "%TowerSellPoints%":
			return LevelState.Instance.TowerValue.ToString();
			
		case "%TotalPoints%":
			return LevelState.Instance.TotalPoints.ToString();
			
		case "%HighScore%":
			return LevelState.Instance.HighScore.ToString();
			
		// Slot keys are one-based; MetaGameObjectForSlot takes a zero-based index, so "%Slot1Val%"
		// reads slot 0.
		case "%Slot1Val%":
			return MetaGameObjectForSlot (0);
			
		case "%Slot2Val%":
			return MetaGameObjectForSlot (1);
			
		case "%Slot3Val%":
			return MetaGameObjectForSlot (2);
			
		case "%Slot4Val%":
			return MetaGameObjectForSlot (3);
			
		case "%Slot5Val%":
			return MetaGameObjectForSlot (4);
			
		case "%CurRefund%":
			return CurrentRefund;
			
		case "%currentPremiumCurrency%":
			return Localize.FormatInt((int)Wallet.Instance.PurchasedCoins);
			
		// Shows whatever other code last stored through PremiumBuildValue.
		case "%premiumbuild%":
			return Localize.FormatInt(premiumbuildvalue);
		}
		return null;
		
	}
	
	/// <summary>
	/// The refund of the selected reef object, or "0" when nothing is selected or it has no
	/// ReefBuildObject.
	/// </summary>
	string CurrentRefund {
		get {
			if (ReefBuilder.Instance.CurrentSelectedObject != null) {
				ReefBuildObject rbo = ReefBuilder.Instance.CurrentSelectedObject.GetComponent<ReefBuildObject>();
				if (rbo) return rbo.GetRefund.ToString();
			}
			return "0";
		}
	}
	/// <summary>
	/// The stored float is joined after "$" with its default formatting, so 1.99 becomes "$1.99".
	/// </summary>
	string SandDollarCost(int num) {
		return ("$" + GameState.Instance.StoreDB.GetSubDB("SandDollars").GetFloatValue("cost" + num));
	}
	
	string SandDollarReward(int num) {
		return Localize.FormatInt(GameState.Instance.StoreDB.GetSubDB("SandDollars").GetIntValue("reward" + num));
	}
	
	/// <summary>
	/// num is one-based here; 1 reads slot 0.
	/// </summary>
	string CollectibleName(int num) {
		string ct = "MetaGame" + MetaGameController.Instance.slots[num - 1].metagameObject.MetagameName;
		return Localize.GetString(ct.ToLower());
	}
	
	/// <summary>
	/// Builds a lowercased key such as "metagame_&lt;name&gt;_title" for the first object whose
	/// name matches. No match gives an empty string.
	/// </summary>
	string MetagameTitle (string MetagameName) {
		foreach (MetagameObject m in MetaGameController.Instance.MetagameObjects)
			if (MetagameName == m.MetagameName) {
				string ct = "MetaGame_" + m.MetagameName + "_Title";
				return Localize.GetString(ct.ToLower());
			}
		return string.Empty;
	}

	string MetagameHelper (string MetagameName) {
		foreach (MetagameObject m in MetaGameController.Instance.MetagameObjects)
			if (MetagameName == m.MetagameName) {
				string ct = "MetaGame_" + m.MetagameName + "_Helper";
				return Localize.GetString(ct.ToLower());
			}
		return string.Empty;
	}
	
	/// <summary>
	/// An index past the end logs an error and gives an empty string, as does an empty slot.
	/// Otherwise it returns found over total, such as "3/10".
	/// </summary>
	string MetaGameObjectForSlot(int slotNum) {
		if (slotNum >= MetaGameController.Instance.slots.Length) {
			Debug.LogError ("Looking for slot " + slotNum + " but there are only " + MetaGameController.Instance.slots.Length + " slots.");
			return string.Empty;
		}

		MetaGameSlot slot = MetaGameController.Instance.slots[slotNum];
		if (slot == null)
			return string.Empty;
		if (slot.metagameObject == null)
			return string.Empty;
		return slot.metagameObject.NumFound + "/" + slot.metagameObject.NumTotal;

	}

	/// <summary>
	/// Returns the count of the first object with this name, or an empty string when none matches.
	/// </summary>
	string MetagameObjectFound (string metagameObject) {
		foreach (MetagameObject m in MetaGameController.Instance.MetagameObjects)
			if (metagameObject == m.MetagameName)
				return m.NumFound.ToString ();
		return string.Empty;
	}
	
	string MetagameObjectTotal (string metagameObject) {
		foreach (MetagameObject m in MetaGameController.Instance.MetagameObjects)
			if (metagameObject == m.MetagameName)
				return m.NumTotal.ToString ();
		return string.Empty;
	}
	
	string CollectibleFound(int num) {
		return MetaGameController.Instance.slots[num - 1].metagameObject.NumFound.ToString();
	}
	
	string CollectibleTotal(int num) {
		return MetaGameController.Instance.slots[num - 1].metagameObject.NumTotal.ToString();
	}
}
