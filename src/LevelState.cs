using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One level's session: the game clock and its timed events, eggs, crabs and towers, win or loss,
/// the reef search after a win, the awards earned and the end-of-level score.
/// </summary>
[AddComponentMenu("SelviRo/In-Game/Level State")]
public class LevelState : MonoBehaviour
{
	public enum State
	{
		Waiting,		// level loaded, no tower built yet
		Playing,
		GameOver,		// the end screen is up
		SearchingReef	// won, the player keeps looking for the level's collectibles
	}

	public enum WinState
	{
		Won,
		Lost
	}

	public State state = State.Waiting;
	public WinState winState = WinState.Won;

	/// <summary>
	/// Play clock: runs from StartGame until the game is over, on game ticks. Cooldowns and crabs
	/// freeze while it is stopped.
	/// </summary>
	public Timers.Elapsed gameTimer;

	static LevelState s_levelState = null;

	// Timed events run on the level clock, which starts at load so events added before the first
	// tower (egg display, tower builds) fire too.
	private EventList eventList;
	private Timers.Elapsed eventTimer;
	private float levelTicks = 0;

	private float gameTime = 0;
	private float gameTicks = 0;
	private float waveCountdown = 0;

	private int startingEggs = 0;
	private int remainingEggs = 0;
	private int numberCrabsKilled = 0;
	private int towersBuilt = 0;
	private int numberOfBuilders = 0;

	private GameObject selectedObject;
	private TowerBuilder[] hotKeys = new TowerBuilder[10];
	private static readonly KeyCode[] hotKeyCodes = {
		KeyCode.Alpha0, KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3, KeyCode.Alpha4,
		KeyCode.Alpha5, KeyCode.Alpha6, KeyCode.Alpha7, KeyCode.Alpha8, KeyCode.Alpha9 };

	private List<AwardItem> awards = new List<AwardItem>();
	private List<SelviroAchievementItem> achievements = new List<SelviroAchievementItem>();

	// end of level results
	private int coinsAwarded;
	private int eggsRemainingValue;
	private int crabsKilledValue;
	private int sandDollarsRemainingValue;
	private int towerValue;
	private int totalPoints;
	private int highScore;
	private int flagStars;

	/// <summary>
	/// The level scene's instance; null where the scene has none.
	/// </summary>
	public static LevelState Instance
	{
		get
		{
			if (s_levelState == null)
			{
				s_levelState = FindObjectOfType(typeof(LevelState)) as LevelState;
			}
			return s_levelState;
		}
	}

	#region Clock and events

	/// <summary>
	/// Seconds of play since StartGame; a restored checkpoint sets it to the saved time.
	/// </summary>
	public float GameTime
	{
		get { return gameTime; }
		set { gameTime = value; }
	}

	/// <summary>
	/// Game-clock seconds played in this session since StartGame (not moved by a restore); the
	/// wave schedule's manual timer follows it.
	/// </summary>
	public float GameTicks
	{
		get { return gameTicks; }
	}

	public void AddEvent(float delay, Action callback)
	{
		eventList.AddTimedEvent(delay, callback);
	}

	#endregion

	#region Game state

	public bool IsGameStarted
	{
		get { return state != State.Waiting; }
	}

	public bool IsGameDone
	{
		get { return state == State.GameOver || state == State.SearchingReef; }
	}

	/// <summary>
	/// Starts the play clock; the first tower built (or a restored checkpoint) starts the game.
	/// </summary>
	public void StartGame()
	{
		if (IsGameStarted)
		{
			return;
		}
		state = State.Playing;
		gameTicks = 0;
		gameTimer.ManualTime = gameTicks;
		gameTimer.StartTimer();
	}

	/// <summary>
	/// From the end screen after a win: hides it and lets the player look for the remaining
	/// collectibles; finding the last one brings the end screen back (MetaGameController).
	/// </summary>
	public void KeepSearching()
	{
		if (!IsGameDone)
		{
			return;
		}
		state = State.SearchingReef;
		if (UserInterface.Instance != null)
		{
			UserInterface.Instance.HideEndGameUI();
		}
	}

	/// <summary>
	/// Called when leaving a finished level: keeps the best flag (1 to 3 stars by eggs saved) and
	/// asks the level select to raise it and move on.
	/// </summary>
	public void UpdateFlagState()
	{
		if (!IsGameDone || winState != WinState.Won)
		{
			return;
		}
		Database user = GameDatabase.Instance.UserDB;
		string key = GameDatabase.GetLevelFlagString(GameState.Instance.CurrentIsland, GameState.Instance.CurrentLevel);
		user.SetIntValue(key, Mathf.Max(user.GetIntValue(key, 0), flagStars));
		GameState.Instance.FinishLevelAndMove = true;
		GameDatabase.Instance.Save(false);
	}

	#endregion

	#region Counters

	public int StartingEggs
	{
		get { return startingEggs; }
	}

	public int RemainingEggs
	{
		get { return remainingEggs; }
		set { remainingEggs = value; }
	}

	public int NumberCrabsKilled
	{
		get { return numberCrabsKilled; }
		set { numberCrabsKilled = value; }
	}

	/// <summary>
	/// Whole seconds left before the next wave; EnemyController sets it when a wave gap starts.
	/// </summary>
	public int WaveCountdown
	{
		get { return Mathf.CeilToInt(waveCountdown); }
		set { waveCountdown = value; }
	}

	public int TowersBuilt
	{
		get { return towersBuilt; }
		set { towersBuilt = value; }
	}

	/// <summary>
	/// Share of the build pads in use. Only Into the Deep limits building (to half the pads), so
	/// the other modes report 0.
	/// </summary>
	public float TowersBuiltRatio
	{
		get
		{
			if (GameState.Instance.CurrentPlayMode != GameState.PlayMode.IntoTheDeep || numberOfBuilders == 0)
			{
				return 0f;
			}
			return towersBuilt / (float)numberOfBuilders;
		}
	}

	#endregion

	#region Selection

	/// <summary>
	/// The previous object's TowerBuilder is deselected and the new one's selected, which opens
	/// its build or upgrade menu. The selection is cleared first, so the menu code may call back
	/// with null.
	/// </summary>
	public void SelectObject(GameObject obj)
	{
		GameObject old = selectedObject;
		if (old == null && obj == null)
		{
			return;
		}

		selectedObject = null;
		if (old != null)
		{
			TowerBuilder oldBuilder = old.GetComponent<TowerBuilder>();
			if (oldBuilder != null)
			{
				oldBuilder.SelectObject(false);
			}
		}

		selectedObject = obj;
		if (obj != null)
		{
			TowerBuilder builder = obj.GetComponent<TowerBuilder>();
			if (builder != null)
			{
				builder.SelectObject(true);
			}
		}
	}

	public GameObject GetSelectedObject()
	{
		return selectedObject;
	}

	/// <summary>
	/// Number key index (0 to 9) to builder; null frees the slot.
	/// </summary>
	public void AssignHotKey(int index, TowerBuilder builder)
	{
		if (index >= 0 && index < hotKeys.Length)
		{
			hotKeys[index] = builder;
		}
	}

	#endregion

	#region Level data and awards

	public Database LevelDB
	{
		get { return GameState.Instance.CurrentLevelDB; }
	}

	/// <summary>
	/// A save key for this island and level, e.g. "eelbopI2L3".
	/// </summary>
	public string GetLevelID(string name)
	{
		return name + "I" + GameState.Instance.CurrentIsland + "L" + GameState.Instance.CurrentLevel;
	}

	public void AddAward(AwardItem item)
	{
		if (item != null)
		{
			awards.Add(item);
		}
	}

	public void AddAward(SelviroAchievementItem item)
	{
		if (item != null && !achievements.Contains(item))
		{
			achievements.Add(item);
		}
	}

	public void EnumAchievements(Action<SelviroAchievementItem> callback)
	{
		foreach (SelviroAchievementItem item in achievements.ToArray())
		{
			callback(item);
		}
	}

	public void EnumAwards(Action<AwardItem> callback)
	{
		foreach (AwardItem item in awards.ToArray())
		{
			callback(item);
		}
	}

	public bool HasAwards
	{
		get { return awards.Count > 0 || achievements.Count > 0; }
	}

	#endregion

	#region End screen values

	public int CoinsAwarded { get { return coinsAwarded; } }

	/// <summary>
	/// Shell price of the item the build/upgrade menu currently shows.
	/// </summary>
	public int CurrentHoverNormalCost
	{
		get
		{
			InGameStoreItem item = GameCurrencyStore.Instance.CurrentItem;
			return item != null ? (int)item.GetPrice : 0;
		}
	}

	public int EggsRemainingValue { get { return eggsRemainingValue; } }
	public int CrabsKilledValue { get { return crabsKilledValue; } }
	public int SandDollarsRemainingValue { get { return sandDollarsRemainingValue; } }
	public int TowerValue { get { return towerValue; } }
	public int TotalPoints { get { return totalPoints; } }
	public int HighScore { get { return highScore; } }

	#endregion

	#region End of game

	/// <summary>
	/// Lost when every egg has been carried off; won when the last wave is over and no crab is left.
	/// </summary>
	void CheckGameOver()
	{
		if (remainingEggs <= 0)
		{
			EndGame(WinState.Lost);
		}
		else if (EnemyController.Instance != null && EnemyController.Instance.AllEnemiesDone)
		{
			EndGame(WinState.Won);
		}
	}

	void EndGame(WinState result)
	{
		winState = result;
		state = State.GameOver;
		gameTimer.StopTimer();
		waveCountdown = 0;
		SelectObject(null);

		// The level's checkpoint is dropped, so the next visit starts the level afresh.
		Database levelSave = GameDatabase.Instance.LevelSaveDB;
		if (levelSave != null)
		{
			GameDatabase.Instance.UserDB.RemoveSubDB(levelSave);
		}

		if (result == WinState.Won)
		{
			CompleteLevel();
		}
		GameDatabase.Instance.Save(false);

		if (UserInterface.Instance != null)
		{
			UserInterface.Instance.ShowEndGameUI();
		}
	}

	/// <summary>
	/// Score, high score, coin award, level completion and the rewards tied to it.
	/// </summary>
	void CompleteLevel()
	{
		GameState gs = GameState.Instance;
		GameDatabase gdb = GameDatabase.Instance;
		int island = gs.CurrentIsland;
		int level = gs.CurrentLevel;

		eggsRemainingValue = remainingEggs * Setting("eggpoints", 100);
		crabsKilledValue = numberCrabsKilled * Setting("crabpoints", 10);
		sandDollarsRemainingValue = (int)Wallet.Instance.InGameCoins * Setting("shellpoints", 1);
		towerValue = 0;
		foreach (TowerBuilder builder in (TowerBuilder[])FindObjectsOfType(typeof(TowerBuilder)))
		{
			if (builder.CurrentTower != null)
			{
				towerValue += builder.TowerSellbackPrice(builder.TowerType);
			}
		}
		totalPoints = Mathf.RoundToInt((eggsRemainingValue + crabsKilledValue + sandDollarsRemainingValue + towerValue) * ModeMultiplier(gs.CurrentPlayMode));

		highScore = gdb.GetHighLevelScore(island, level, gs.CurrentPlayMode);
		if (totalPoints > highScore)
		{
			highScore = totalPoints;
			gdb.SetHighLevelScore(island, level, gs.CurrentPlayMode, totalPoints);
			gdb.FlushHighScoresToParse();
		}

		// Sand dollars for the win; halved in free-to-play without the doubler.
		coinsAwarded = gs.CoinDoubler(Setting("coinaward", 100));
		Wallet.Instance.PurchasedCoins += coinsAwarded;

		// 3 stars for every egg saved, 2 for at least half, else 1.
		flagStars = (remainingEggs >= startingEggs) ? 3 : ((remainingEggs * 2 >= startingEggs) ? 2 : 1);

		bool firstWin = !gdb.UserDB.GetBoolValue(gs.LevelCompleteString, false);
		gdb.UserDB.SetBoolValue(gs.LevelCompleteString, true);
		if (firstWin)
		{
			// trial levels are counted until the game is premium
			if (!gdb.IsGamePremium)
			{
				gdb.TrialLevelPlayed++;
			}

			// each island achievement counts that island's levels
			SelviroAchievements ach = SelviroAchievements.Instance;
			if (ach != null)
			{
				switch (island)
				{
				case 1: ach.Island1.Count++; break;
				case 2: ach.Island2.Count++; break;
				case 3: ach.Island3.Count++; break;
				case 4: ach.Island4.Count++; break;
				}
			}
		}

		SelviroObjectiveItem defendEggs = SelviroObjectives.DefendEggs;
		if (remainingEggs >= startingEggs && defendEggs != null && defendEggs.IsActive)
		{
			defendEggs.ProgressCount++;
		}
	}

	/// <summary>
	/// The score multiplier of each play mode, as the mode selection shows it.
	/// </summary>
	static float ModeMultiplier(GameState.PlayMode mode)
	{
		switch (mode)
		{
		case GameState.PlayMode.RoughSeas:
		case GameState.PlayMode.GreenSeas:
		case GameState.PlayMode.ComingStorm:
			return 1.25f;
		case GameState.PlayMode.DavyJones:
			return 1.5f;
		case GameState.PlayMode.IntoTheDeep:
		case GameState.PlayMode.SecureBooty:
			return 2.0f;
		}
		return 1.0f;
	}

	/// <summary>
	/// Scoring values from the level database's "othersettings".
	/// </summary>
	static int Setting(string name, int defValue)
	{
		Database db = GameState.Instance.OtherSettingsDB;
		return db != null ? db.GetIntValue(name, defValue) : defValue;
	}

	#endregion

	#region MonoBehaviour

	void Awake()
	{
		s_levelState = this;

		eventTimer = new Timers.Elapsed();
		eventTimer.Source = Timers.TimeSource.Manual;
		eventTimer.ManualTime = levelTicks;
		eventTimer.StartTimer();
		eventList = new EventList(eventTimer);

		gameTimer = new Timers.Elapsed();
		gameTimer.Source = Timers.TimeSource.Manual;

		// Set before any Start, so EnemyController can replace it (Secure the Booty).
		Wallet.Instance.InGameCoins = LevelDB.GetIntValue("startingshells", 500);
	}

	void Start()
	{
		// The patches are started here so their egg counts are final.
		foreach (EggPatch patch in (EggPatch[])FindObjectsOfType(typeof(EggPatch)))
		{
			patch.Start();
			startingEggs += patch.GetTotalStartingEggs;
		}
		remainingEggs = startingEggs;

		numberOfBuilders = FindObjectsOfType(typeof(TowerBuilder)).Length;

		// In a level (the scene with the level's interface) the tutorial's steps are the input style's.
		if (UserInterface.Instance != null)
		{
			SelviroTutorial.Instance.UpdateTutorialSettings();
		}
	}

	void Update()
	{
		// The clocks run at game speed and stop while the game is paused (timeScale 0).
		float dt = Time.deltaTime * GameState.Instance.GameSpeed;

		levelTicks += dt;
		eventTimer.ManualTime = levelTicks;

		if (state == State.Playing)
		{
			gameTime += dt;
			gameTicks += dt;
			gameTimer.ManualTime = gameTicks;
			waveCountdown = Mathf.Max(0, waveCountdown - dt);
			CheckGameOver();
		}

		if (!IsGameDone)
		{
			for (int i = 0; i < hotKeys.Length; i++)
			{
				if (hotKeys[i] != null && Input.GetKeyDown(hotKeyCodes[i]))
				{
					// same as tapping the pad
					hotKeys[i].OnInputRelease(true);
					break;
				}
			}
		}

		eventList.ProcessEventList();

		// The current step shows once the one before it is done.
		if (UserInterface.Instance != null)
		{
			SelviroTutorial.Instance.ShowTutorial();
		}
	}

	void OnDestroy()
	{
		if (s_levelState == this)
		{
			s_levelState = null;
		}
	}

	#endregion
}
