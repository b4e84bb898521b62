/*
 * Keeps game-wide state in one persistent component reached through Instance: the current island,
 * level, play mode, skill and speed, plus views into the level database. Awake builds the game
 * timer and the timed event list that Update drains each frame. Start runs after Awake and counts
 * sessions, picks a quality level, creates the store items and tips, then schedules store
 * validation. Time.timeScale doubles as the pause flag: the focus and pause callbacks set it to 0
 * or 1, PauseGame reads it, and ShowPauseDialog opens the pause prefab after a level load if it is
 * still 0. Purchase outcomes are shown through dialog prefabs.
 */
using UnityEngine;

using Ionic.Zlib;

using System.Timers;

[AddComponentMenu("SelviRo/In-Game/Game State")]
[ExecuteInEditMode]
public class GameState : MonoBehaviour
{
	public enum RenderTextureType
	{
		StandardOffscreen,
	}

	public enum SkillLevel
	{
		Beginner,
		Intermediate,
		Advanced
	}
	
	/// <summary>
	/// Explicit numbers give each mode a fixed integer value.
	/// </summary>
	public enum PlayMode
	{
	    	Standard = 0,
	    	RoughSeas = 1, 
		DavyJones = 2,
		SecureBooty = 3, 
		IntoTheDeep = 4,
		GreenSeas = 5, 
		ComingStorm = 6
	}

	/// <summary>
	/// Cached result of the Instance lookup, filled on first access.
	/// </summary>
	static GameState s_GameState = null;

	public SkillLevel skillLevel = SkillLevel.Beginner;
	/// <summary>
	/// Last usable orientation. The Orientation getter overwrites it on devices, so the inspector
	/// value matters only as a starting point and inside the editor.
	/// </summary>
	public DeviceOrientation emulatedOrientation = DeviceOrientation.LandscapeLeft;
	/// <summary>
	/// Copied into ScreenManager on every Update and OnRenderObject.
	/// </summary>
	public ScreenManager.DisplayStyle simulatedStyle = ScreenManager.DisplayStyle.None;

	public PlayMode currentPlayMode = PlayMode.Standard;
	
	public bool isSlackTide = false;
	public bool isReversePlay = false;

	public bool oneClickBuy = false;
	public int currentIsland = 1;
	public int currentLevel = 1;
	
	public bool finishNextLevelAndMove = false;
	
	public GameObject storePurchaseFail;
	public GameObject storePurchaseSuccess;
	public GameObject storePurchaseCancel;
	public GameObject gamePausePrefab;
	
	/// <summary>
	/// These store items stay null unless Start creates them. Most exist only in free-to-play mode,
	/// and unlock exists only in freemium mode.
	/// </summary>
	IAPStoreItem buy1k;
	IAPStoreItem buy5k;
	IAPStoreItem buy10k;
	IAPStoreItem buy25k;
	IAPStoreItem buy50k;
	IAPStoreItem godMode;
	IAPStoreItem unlock;
	IAPStoreItem doubler;
	IAPStoreItem fishCollection1;
	IAPStoreItem fishCollection2;
	IAPStoreItem researchSub;
	
	StoreItem redeemCode;
	StoreItem freeCoinItem;
	StoreItem twitterItem;
	StoreItem facebookItem;
	StoreItem youtubeItem;
	
	public Material buy1kIcon;
	public Material buy5kIcon;
	public Material buy10kIcon;
	public Material buy25kIcon;
	public Material buy50kIcon;
	public Material unlockIcon;
	public Material doublerIcon;
	public Material fishCollection1Icon;
	public Material fishCollection2Icon;
	public Material researchIcon;

	public Material twitterIcon;
	public Material facebookIcon;
	public Material youtubeIcon;
	public Material godIcon;
	public Material redeemCodeIcon;
	public Material freeCodeIcon;
	
	public Shader FishNormal;
	public Shader FishInverse;
	public Shader MobileDiffuse;
	public Shader MobileDiffuseInverse;
	
	
	
	public TextAsset levelDatabaseSource;

	private EventList eventList;
	/// <summary>
	/// Created and started in Awake; the event list schedules against it.
	/// </summary>
	public Timers.Elapsed gameTimer;

	private MorphMesh puffer1;
	private MorphMesh puffer2;
	private MorphMesh puffer3;
	/// <summary>
	/// Stored speed that GameSpeed returns unless the controller Y button overrides it.
	/// </summary>
	private float gameSpeed = 1.0f;
	
	/// <summary>
	/// When set, the focus and pause callbacks do nothing inside the editor, so losing focus there
	/// neither stops time nor flushes the database.
	/// </summary>
	public bool EditorRunAlways = false;

	/// <summary>
	/// Looks the component up once and caches it. A failed lookup returns null, so callers must
	/// handle null. The error is logged only while editing in the editor; at runtime the failure is
	/// silent.
	/// </summary>
	public static GameState Instance
	{
		get
		{
			if (s_GameState == null)
			{
				s_GameState = FindObjectOfType( typeof(GameState) ) as GameState;
			
				if (s_GameState == null && Application.isEditor && !Application.isPlaying)
				{
					Debug.LogError( "Could not locate GameState Object" );
				}
			}
			return s_GameState;
		}
	}
	
	/// <summary>
	/// Returns the "levels" sub-database, or logs an error and returns null when the level database
	/// has not been loaded.
	/// </summary>
	public Database LevelDB
	{
		get
		{
			if (LevelDatabase.DB == null)
			{
				Debug.LogError("Level Database is NULL");
				return null;
			}
			return LevelDatabase.DB.GetSubDB("levels", false);
		}
	}
	
	/// <summary>
	/// Maps states 0, 1 and 2 to the three puffer meshes; any other state gives null.
	/// </summary>
	public MorphMesh GetPufferMesh(int state)
	{
		switch(state)
		{
		case 0:
			return puffer1;
		case 1:
			return puffer2;
		case 2:
			return puffer3;
		}
		return null;
	}

	/// <summary>
	/// Walks "levels", then "island"+CurrentIsland, then "level"+CurrentLevel, so island 2 level 3
	/// reads "island2" and then "level3". It needs the level database loaded, because LevelDB
	/// returns null otherwise.
	/// </summary>
	public Database CurrentLevelDB
	{
		get
		{
			Database db = LevelDB;
			Database subSet = db.GetSubDB("island" + CurrentIsland);
			Database levelSet = subSet.GetSubDB("level" + CurrentLevel);
			return levelSet;
		}
	}
	
	/// <summary>
	/// CrabDB, TowerDB, MetaGameDB, OtherSettingsDB and StoreDB each read one named sub-database of
	/// LevelDatabase.DB and expect it to be loaded.
	/// </summary>
	public Database CrabDB
	{
		get
		{
			return LevelDatabase.DB.GetSubDB("crabs");
		}
	}
	public Database TowerDB
	{
		get
		{
			return LevelDatabase.DB.GetSubDB("towers");
		}
	}
	
	public Database MetaGameDB
	{
		get
		{
			return LevelDatabase.DB.GetSubDB("metagame");
		}
	}
	
	public Database OtherSettingsDB
	{
		get
		{
			return LevelDatabase.DB.GetSubDB("othersettings");
		}
	}
	
	/// <summary>
	/// Losing focus stops time and flushes the game database before any of the checks below. Those
	/// checks therefore only decide whether the pause dialog appears. Regaining focus restores time
	/// scale 1 unless one of the two early exits applies.
	/// </summary>
	public void OnApplicationFocus(bool focus)
	{
		
		if (EditorRunAlways && Application.isEditor)
		{
			return;
		}
		// During the first two seconds after start-up, focus changes neither pause nor resume the
		// game.
		if ( Time.realtimeSinceStartup<2.0f )
		{
			// attempt to fix issue on mobile devices where the game quits, pauses game when it returns then resumes then
			// autopause is staying open, this is the first attempt to fix this issue.
			return;
		}
			
		// put game into a paused state.
		if (focus == false)
		{
			// make sure the game is paused
			Time.timeScale = 0;
			
			GameDatabase.Instance.ForceFlushDatabase();
			
			SelviroSplash f = FindObjectOfType(typeof(SelviroSplash)) as SelviroSplash;
			
			// if the selviro splash is showing, just skip the auto pause
			if (f != null)
			{
				return;
			}
			
			if ( Store.Instance != null && Store.Instance.IsPurchasePending )
			{
				// do not show the auto pause dialog
				// if a purchase is pending.
				return;
			}
			
			// On real mobile devices no dialog is spawned here, but time stays stopped.
			if ( Utils.IsRealMobileDevice )
			{
				return;
			}
			
			// A dialog opens only when no modal GUI is up. It goes through the centre dialog
			// controller when one exists; otherwise the prefab is placed at the origin.
			if ( GuiManager.Instance != null && !GuiManager.Instance.IsModal )
			{
				if ( CenterDialogController.Instance != null )
				{
					CenterDialogController.Instance.Instantiate(gamePausePrefab, null);					
				}	
				else
				{
					Instantiate(gamePausePrefab, Vector3.zero, Quaternion.identity );
				}
			}
		}
		else
		{
			// set back to true
			Time.timeScale = 1;
		}
	}
	
	/// <summary>
	/// Mirrors the time-scale part of OnApplicationFocus, with the same editor and two-second
	/// exits, but it flushes nothing and shows no dialog.
	/// </summary>
	public void OnApplicationPause(bool paused)
	{
		if (EditorRunAlways && Application.isEditor)
		{
			return;
		}
		
		if ( Time.realtimeSinceStartup<2.0f )
		{
			// attempt to fix issue on mobile devices where the game quits, pauses game when it returns then resumes then
			// autopause is staying open, this is the first attempt to fix this issue.
			return;
		}
			
		Utils.Log ("OnApplicationPause: " + paused);
		
		// put game into a paused state.
		if (paused == true)
		{
			Time.timeScale = 0;
		}
		else
		{
			Time.timeScale = 1;
		}
	}

	public Database StoreDB
    {
        get
        {
            return LevelDatabase.DB.GetSubDB("store");
        }
    }

 	public PlayMode CurrentPlayMode
	{
		get { return currentPlayMode; }
		// The setter logs each change before storing it.
		set 
		{
			Debug.Log ("Set current play mode: " + value);
		   currentPlayMode = value; 
		}
	}
		        
	public bool IsSlackTide
	{
		get { return isSlackTide; }
		set { isSlackTide = value; }
	}

	public bool IsReversePlay
	{
		get { return isReversePlay; }
		set { isReversePlay = value; }
	}

	/// <summary>
	/// Premium games report 0. Otherwise the result is the configured TrialLength (default 8) minus
	/// the trial levels played, so 3 played leaves 5.
	/// </summary>
	public int LevelsRemainInTrial
	{
		get
		{
			if ( GameDatabase.Instance.IsGamePremium )
			{
				return 0;
			}
			
			return Config.GetInt("TrialLength", 8).Value - GameDatabase.Instance.TrialLevelPlayed;
		}
	}
	public bool FinishLevelAndMove 
	{ 
		get { return finishNextLevelAndMove; }
		set { finishNextLevelAndMove = value; }
	}
	public int CurrentIsland
	{
		get { return currentIsland; }
		set { currentIsland = value; }
	}
	public int CurrentLevel
	{
		get { return currentLevel; }
		set { currentLevel = value; }
	}
	
	
	/// <summary>
	/// Only in free-to-play mode, the amount is halved by integer division and then doubled back
	/// for owners of the coin doubler. So 25 becomes 12, or 24 with the doubler. Other modes return
	/// the amount unchanged.
	/// </summary>
	public int CoinDoubler(int coins)
	{
		if ( ApplicationState.IsFreeToPlay )
		{
		    coins /= 2;
	
		    if ( GameDatabase.Instance.HasCoinDoubler )
		    {
		        coins *= 2;
		    }
		}
	    return coins;
	}
	
	
	
	
	/// <summary>
	/// Both keys come from GameDatabase for the current island and level, so they change whenever
	/// CurrentIsland or CurrentLevel does.
	/// </summary>
	public string LevelSaveString
	{
		get { return GameDatabase.GetLevelSaveString(CurrentIsland, CurrentLevel); }
	}
	
	public string LevelCompleteString
	{
		get { return GameDatabase.GetLevelCompleteString(CurrentIsland, CurrentLevel); }
	}
	
	// conversion between coins and shells just multiplies or divides by 2
	// used by fish and items to determine how long they live/cash required
	public int ConvertCoinsToShells(float coins)
	{
		return Mathf.RoundToInt(coins*2.0f);
	}
	
	/// <summary>
	/// Mathf.RoundToInt sends halves to the even integer, so 5 shells give 2 coins and 7 give 4.
	/// </summary>
	public int ConvertShellsToCoins(float coins)
	{
		return Mathf.RoundToInt(coins/2.0f);
	}
	
	// If device is in a downward/upward facing orientation we still 
	// want to check the last valid orientation we found.
	public DeviceOrientation Orientation
	{
		get
		{
			// In the editor the inspector value is returned as is. On a device, a flat or unknown
			// reading keeps the last value. A portrait reading is reverted to the value from
			// before this call, and if that was also portrait, LandscapeLeft is used.
			if ( !Application.isEditor )
			{
				DeviceOrientation oriLast = emulatedOrientation;
				if ( (Input.deviceOrientation != DeviceOrientation.Unknown) &&
	                (Input.deviceOrientation != DeviceOrientation.FaceDown) &&
	                (Input.deviceOrientation != DeviceOrientation.FaceUp) )
				{
					emulatedOrientation = Input.deviceOrientation;
				}
				
					bool bEnforceLandscape = true;
				
				if ( bEnforceLandscape == true )
				{
				    // The first check restores the earlier value; the second catches an earlier
				    // value that was itself portrait.
				    if ( (emulatedOrientation == DeviceOrientation.Portrait) ||
						(emulatedOrientation == DeviceOrientation.PortraitUpsideDown) )
				{
					emulatedOrientation = oriLast;
				}
				
				if ( (emulatedOrientation == DeviceOrientation.Portrait) ||
						(emulatedOrientation == DeviceOrientation.PortraitUpsideDown) )
				{
					// last resort orientation
					emulatedOrientation = DeviceOrientation.LandscapeLeft;
				}
				}
			}
			return emulatedOrientation;
		}
	}
	
	public bool PauseGame
	{
		// Pause is read from time scale; setting it to false restores scale 1, not any earlier
		// scale.
		get 
		{ 
			// better for floating point comparisons
			return Mathf.Approximately( Time.timeScale, 0 );
		}
	
		set
		{
			Time.timeScale = value ? 0 : 1;
		}
	}
	
	public float GameSpeed
	{
		get
		{
			// Holding Y on a controller forces triple speed while held. The setter still stores
			// its value, which is returned again once the button is released.
			if ( ControllerManager.Instance != null && ControllerManager.Instance.Controller.IsButtonPressed(Controller.ButtonID.Y) )
			{
				return 3.0f;
			}
			
			return gameSpeed;
		}
		
		set
		{
			gameSpeed = value;
		}
	}
	
	
	public bool OneClickBuy
	{
		get
		{
			// Checks run in order: the inspector flag, then controller input, then platform.
			// Without the first two, iPhone and Android return false and every other platform
			// returns true.
			if ( oneClickBuy == true )
			{
				return true;
			}
			
			// controller input always buys with one click
			if ( UserPreferences.Instance.InputType == UserPreferences.InputStyle.Controller )
			{
				return true;
			}
			
			switch ( Application.platform )
			{
			case RuntimePlatform.IPhonePlayer:
			case RuntimePlatform.Android:
				return false;
			default:
				return true;
			}
		}
		
	}
	
	// return render texture
	public RenderTexture GetRenderTexture(RenderTextureType t)
	{
		return null;
	}

	public SkillLevel Skill
	{
		get 
		{
		    return skillLevel;
		}
	}
	
	void ValidateStore()
	{
		// no need to call this every time, this will only
		// need to be called on a fresh install.
		if ( ApplicationState.IsFreemium || ApplicationState.IsFreeToPlay )
		{
			Store.Instance.ValidateStore();
		}
	}
	
	[ExecuteInEditMode]
	void Awake()
	{
		// Survives scene loads, so one instance carries state between levels. The timer must exist
		// before the event list that is built on it, and both must exist before Start calls
		// AddEvent.
		DontDestroyOnLoad(gameObject);

		ScreenManager.Instance.ComputeAspectRatio();
		gameTimer = new Timers.Elapsed();
		gameTimer.StartTimer();
		
		eventList = new EventList(gameTimer);
		
		// In the editor, the loaded scene's name sets island and level. The checks run in order,
		// so a later match wins, and "island4" and "island5" map to 3 and 4. A name with no match
		// keeps the inspector values.
		if (Application.isEditor)
		{
			string name = Application.loadedLevelName.ToLower();
			if ( name.Contains("island1") )
				CurrentIsland = 1;
			if ( name.Contains("island2") )
				CurrentIsland = 2;
			if ( name.Contains("island4") )
				CurrentIsland = 3;
			if ( name.Contains("island5") )
				CurrentIsland = 4;
				
			if ( name.Contains("level1") )
				CurrentLevel = 1;
			if ( name.Contains("level2") )
				CurrentLevel = 2;
			if ( name.Contains("level3") )
				CurrentLevel = 3;
			if ( name.Contains("level4") )
				CurrentLevel = 4;
			if ( name.Contains("level5") )
				CurrentLevel = 5;
			if ( name.Contains("level6") )
				CurrentLevel = 6;
			if ( name.Contains("level7") )
				CurrentLevel = 7;
			if ( name.Contains("level8") )
				CurrentLevel = 8;
		}
	}
	
	/// <summary>
	/// Invoked half a second after a level load outside the editor. Opens the pause prefab only if
	/// time is still stopped, no modal GUI is up and no DialogAutoPause already exists, so repeated
	/// loads don't stack dialogs.
	/// </summary>
	void ShowPauseDialog()
	{
		// if the game is paused
		if ( Mathf.Approximately( Time.timeScale, 0 ) && GuiManager.Instance != null && !GuiManager.Instance.IsModal)
		{
			DialogAutoPause pause = FindObjectOfType(typeof(DialogAutoPause)) as DialogAutoPause;
			if ( pause == null )
			{
				if ( CenterDialogController.Instance != null )
				{
					CenterDialogController.Instance.Instantiate(gamePausePrefab, null);					
				}	
				else
				{
					Instantiate(gamePausePrefab, Vector3.zero, Quaternion.identity );
				}
			}
		}		
	}
	/// <summary>
	/// Does nothing unless Start created the doubler, which happens only in free-to-play mode.
	/// After more than 3 sessions, items are promoted to players with few purchased coins. After
	/// more than 5 sessions, sales start once more than 3 sessions have passed since the last
	/// purchase; for example, 6 sessions with 4 since purchase puts the doubler on sale.
	/// </summary>
	void UpdateSalesAndPromotions()
	{
		if ( doubler == null )
		{
			return;
		}
		int sessionsSincePurchase = GameDatabase.Instance.SessionsSincePurchase;
		if ( GameDatabase.Instance.GamePlaySessions > 3 )
		{
			doubler.IsPromotingItem = (Wallet.Instance.PurchasedCoins < 7000);
			buy25k.IsPromotingItem = (Wallet.Instance.PurchasedCoins < 2000);
			buy50k.IsPromotingItem = (Wallet.Instance.PurchasedCoins < 2000);
		}
		if ( GameDatabase.Instance.GamePlaySessions > 5 )
		{
			doubler.IsOnSale = sessionsSincePurchase > 3;
			buy25k.IsOnSale = (sessionsSincePurchase > 3 && buy25k.IsPromotingItem);
			buy50k.IsOnSale = (sessionsSincePurchase > 3 && buy25k.IsPromotingItem);
		}
		
		if ( SelviroAchievements.Instance != null )
		{
		fishCollection1.IsPromotingItem = (SelviroAchievements.Instance.NumFishHatched > 1);
		fishCollection2.IsPromotingItem = (SelviroAchievements.Instance.NumFishHatched > 1);
		}
	}

	/// <summary>
	/// Called after each scene load; it refreshes promotions and frees assets no longer referenced.
	/// </summary>
	void OnLevelWasLoaded(int level)
	{
		
		if (!Application.isEditor)
		{		
			Invoke("ShowPauseDialog", 0.5f);
		}
		
		UpdateSalesAndPromotions();
		
		Resources.UnloadUnusedAssets();
	}
	
	/// <summary>
	/// Registered in Start when the social config flag is set. It switches the save user to the
	/// social player id and authenticates the Parse saver with that id and the same
	/// "selviro"-prefixed string.
	/// </summary>
	void FacebookLogin()
	{
		Utils.Log("Facebook login complete... setup Parse");
		GameDatabase.Instance.SwitchUser(SocialNetworking.Instance.Player.userID);
		GameDatabase.Instance.SetParseInfo(SocialNetworking.Instance.Player.userID, "selviro" + SocialNetworking.Instance.Player.userID);
			
		if ( GameSaverParse.Instance != null )
		{
			GameSaverParse.Instance.AuthenticateUser( SocialNetworking.Instance.Player.userID, "selviro" + SocialNetworking.Instance.Player.userID );
		}
	}
	
	/// <summary>
	/// Reached through the prefab initializer's completion event or, without one, one second after
	/// Start.
	/// </summary>
	void FinishInitialization()
	{
		ValidateStore();
	}
	
	
	void Start()
	{
		Utils.Log("GameState start");
		
		Utils.Log ("Video Memory: " + SystemInfo.graphicsMemorySize);
		
		if ( Config.GetBool("social", false).Value )
		{
			if ( SocialNetworking.Instance != null )
			{
				SocialNetworking.Instance.NotifyUserDataAvailableCallback += FacebookLogin;
			}
			
		}

		// Update play time statistics
		GameDatabase.Instance.GamePlaySessions++;
		// Both counters rise once per start; SessionsSincePurchase drives the sales in
		// UpdateSalesAndPromotions.
		GameDatabase.Instance.SessionsSincePurchase ++;
		
		// Difference between now and the stored "DT" value, which is then replaced. On the first
		// run the default equals now, so the difference is 0.
		int iTargetDate = Utils.DateToInt() - PlayerPrefs.GetInt("DT", Utils.DateToInt());
		PlayerPrefs.SetInt("DT", Utils.DateToInt());
		
		// One period of 1440 is subtracted before integer division. So 4320 adds 2 sessions, 2000
		// adds none, and a first run gives -1 and adds none.
		iTargetDate -= (24*60);
		iTargetDate /= (24*60);

		if ( iTargetDate > 0 )
		{
			GameDatabase.Instance.SessionsSincePurchase += iTargetDate;
		}
		
		if ( Application.isEditor )
		{
			Application.runInBackground = true;
		}
		
		// setup quality settings
		if ( Utils.IsMobileDevice )
		{
			// On mobile the auto level is rewritten on each start from graphics memory: 512 or
			// more gives 2, 32 to 511 gives 1, and below 32 gives 0.
			if ( SystemInfo.graphicsMemorySize >= 512 )
		    {
		        PlayerPrefs.SetInt("GQ2", 2); // auto = HIGH
		    }
		    if ( (SystemInfo.graphicsMemorySize >= 32) && (SystemInfo.graphicsMemorySize < 512) )
		    {
		        PlayerPrefs.SetInt("GQ2", 1); // auto = Medium
		    }
		    if (SystemInfo.graphicsMemorySize < 32)
		    {
		        PlayerPrefs.SetInt("GQ2", 0); // auto = Low
		    }
		}
		
		// Elsewhere a previously stored GQ2 is applied, and the default of -1 leaves quality
		// untouched.
		int quality = PlayerPrefs.GetInt("GQ2", -1);
		if ( quality >= 0 )
		{
			QualitySettings.SetQualityLevel(quality);
		}
		
		GameSpeed = 1.0f;
		
		// this is huge for performance...
		// no gain above 300hz/fps
		Application.targetFrameRate = 300;

		// A purchased unlock marks both the app and the save as premium, which makes
		// LevelsRemainInTrial return 0.
		if ( ApplicationState.IsFreemium )
		{
			unlock = new IAPStoreItem("unlock", "$4.99", false, unlockIcon, false);
			if ( unlock.IsPurchased )
			{
				ApplicationState.IsPremium = true;
				GameDatabase.Instance.IsGamePremium = true;
			}
		}

		// Free-to-play only. Social items depend on config keys, and the IAP, offer-wall and
		// promo-code items are created here so that UpdateSalesAndPromotions can act on them.
		if ( ApplicationState.IsFreeToPlay  )
		{
			if ( Config.Instance.DB.HasBool("youtubeURL") == true )
			{
				facebookItem = new IAPStoreItem("buyyoutube", "Free", true, facebookIcon, false);
			}
			if ( Config.Instance.DB.HasBool("FacebookURL") == true)
			{
				twitterItem = new IAPStoreItem("buyfacebook", "Free", true, twitterIcon, false);
			}
			if ( Config.Instance.DB.HasBool("twitterURL") == true)
			{
				youtubeItem = new IAPStoreItem("buytwitter", "Free", true, youtubeIcon, false);
			}
			
			doubler = new IAPStoreItem("doubler", "$2.99", !GameDatabase.Instance.HasCoinDoubler, doublerIcon, false);
			buy1k = new IAPStoreItem("buy1k", "$0.99", true, buy1kIcon, true);
			buy5k = new IAPStoreItem("buy5k", "$1.99", true, buy5kIcon, true);
			buy10k = new IAPStoreItem("buy10k", "$2.99", true, buy10kIcon, true);
			buy25k = new IAPStoreItem("buy25k", "$4.99", true, buy25kIcon, true);
			buy50k = new IAPStoreItem("buy50k", "$5.99", true, buy50kIcon, true);
			
			if ( Store.Instance.CanSupportFeature(Store.StoreCapabilities.Promotions) == true )
			{
				freeCoinItem = new PromoStoreItem("OFFERWALL", true, freeCodeIcon);
			}
			
			if ( PromotionCodeStore.Instance != null )
			{
				redeemCode = new PromoStoreItem("PROMOCODE", true, redeemCodeIcon);
			}
			
			fishCollection1 = new IAPStoreItem("fishcol1", "$0.99", true, fishCollection1Icon, false);
			fishCollection2 = new IAPStoreItem("fishcol2", "$0.99", true, fishCollection2Icon, false);
			researchSub = new IAPStoreItem("buysub", "$3.99", true, researchIcon, false);
			
			
			if (TipManager.Instance != null)
			{
				TipManager.Instance.AddTip(new TipManager.Tip("TipStoreItem", "doublertitle", "startTipPoseidon", 100, "coindoubler", "doubler"));
				TipManager.Instance.AddTip(new TipManager.Tip("TipStoreItem", "fishcol1title", "startTipFishCol1", 100, "fishcollection1", "fishcol1"));
				TipManager.Instance.AddTip(new TipManager.Tip("TipStoreItem", "fishcol2title", "startTipFishCol2", 100, "fishcollection2", "fishcol2"));
				TipManager.Instance.AddTip(new TipManager.Tip("TipInformation", "DidYouknow", "tip13", 100, "ri_submarine", "buysub"));
				
			}
			
			
			
		}
		
		if (TipManager.Instance != null)
		{
			TipManager.Instance.AddTip(new TipManager.Tip("TipInformation", "DidYouknow", "tip2_4", 10, "ri_butterfly1"));
			TipManager.Instance.AddTip(new TipManager.Tip("TipInformation", "DidYouknow", "tip2_1", 10, "ri_grouper3"));
			TipManager.Instance.AddTip(new TipManager.Tip("TipInformation", "DidYouknow", "tip0", 10, "seastarflag"));
			TipManager.Instance.AddTip(new TipManager.Tip("TipInformation", "DidYouknow", "tip4", 10, "ri_lionfish3"));
			TipManager.Instance.AddTip(new TipManager.Tip("TipInformation", "DidYouknow", "tip3", 10, "oct_medium"));
			TipManager.Instance.AddTip(new TipManager.Tip("TipInformation", "DidYouknow", "tip1", 10, "coins_25k"));
			TipManager.Instance.AddTip(new FeedFishTip("TipInformation", "DidYouknow", "tip10", 10, "Feed Image"));
			TipManager.Instance.AddTip(new DolphinsTip("TipInformation", "DidYouknow", "tip12", 20, "two dolphins"));
		}
		
		// update all sales and monetary promotions
		UpdateSalesAndPromotions();
		
		

		// Store validation waits for prefab initialization when that component exists; otherwise a
		// one-second timed event takes its place.
		if ( PrefabInit.Instance != null )
		{
			PrefabInit.Instance.initCompleteEvent += FinishInitialization;		
		}
		else
		{
			AddEvent(1.0f, FinishInitialization );
		}
		
				
		
			
	
		Utils.Log ("GameStart Start - Leave");
    }

    public void NotifyPurchaseSuccess(StoreItem item)
    {
		// Each notification can be switched off in config; the cancel dialog shares the
		// ShowStoreFail switch with failures.
		if ( Config.GetBool("ShowPurchaseSuccess", true).Value == false )
		{
			return;
		}
		
		// The dialog is filled in from the instantiation callback, and only when the prefab
		// carries a StoreItemInfo.
		CenterDialogController.Instance.Instantiate(storePurchaseSuccess,
			(obj) => {
				StoreItemInfo info = obj.GetComponent<StoreItemInfo>();
				
				if ( info != null )
				{
					info.Item = item;
				}
             });
	}
	
	public void NotifyPurchaseFail(StoreItem item, string error)
	{	   
		if ( Config.GetBool("ShowStoreFail", true).Value == false )
		{
			return;
		}

		CenterDialogController.Instance.Instantiate(storePurchaseFail,
			(obj) => {
				StoreItemInfo info = obj.GetComponent<StoreItemInfo>();
				
				if ( info != null )
				{
					info.Error = error;
					info.Item = item;
				}
             });
	}
	
	public void NotifyPurchaseCancel(StoreItem item, string error)
	{
				
		if ( Config.GetBool("ShowStoreFail", true).Value == false )
		{
			return;
		}

		CenterDialogController.Instance.Instantiate(storePurchaseCancel,
			(obj) => {
				StoreItemInfo info = obj.GetComponent<StoreItemInfo>();
				
				if ( info != null )
				{
					info.Error = error;
					info.Item = item;
				}
             });
	}

    public void AddEvent(float time, EventCallback callback, object data)
    {
        // Both overloads queue onto the list built in Awake; Update fires due events through
        // ProcessEventList.
        eventList.AddTimedEvent(time, callback, data);
    }
    public void AddEvent(float time, System.Action callback)
    { 
        eventList.AddTimedEvent( time, callback);
    }
	// Update is called once per frame
	[ExecuteInEditMode]
	void Update ()
	{
		// hack for toggling full screen
		if ( Input.GetKeyDown(KeyCode.F5))
        {
	        // F5 toggles between a 1280x720 window and full screen at the current display
	        // resolution.
	        if ( Screen.fullScreen )
    	    {
	            ScreenManager.SetResolution(1280, 720, false);
    	    }
        	else
        	{
            	ScreenManager.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
        	}
		}

        // Editor-only shortcuts: Ctrl+G flips forced god mode and Ctrl+T flips the premium flag.
        if ( Utils.IsUnityEditor )
        {
            if ( Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.G) )
            {
                UserPreferences.Instance.forceGod = !UserPreferences.Instance.forceGod;
            }
            
            if ( Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.T) )
            {
                GameDatabase.Instance.IsGamePremium = !GameDatabase.Instance.IsGamePremium;
            }
        }
        
		ScreenManager.Instance.simulateStyle = simulatedStyle;
		// The aspect ratio is recomputed only when ScreenManager reports a change.
		if ( ScreenManager.Instance.DidScreenChange )
		{
			ScreenManager.Instance.ComputeAspectRatio();
		}
	
		if ( GameDatabase.Instance.IsDirty )
		{
			// Pending saves are written from here, once per frame at most.
			GameDatabase.Instance.ProcessSave();
		}
	
	
		if ( eventList != null )
		{
			eventList.ProcessEventList();
		}
	}
	
	[ExecuteInEditMode]
	void OnRenderObject()
	{
		ScreenManager.Instance.simulateStyle = simulatedStyle;
		
		// Also recomputes during rendering, but only while a display style is being simulated.
		if ( ScreenManager.Instance.DidScreenChange && simulatedStyle != ScreenManager.DisplayStyle.None )
		{
			ScreenManager.Instance.ComputeAspectRatio();
		}
    }
}
