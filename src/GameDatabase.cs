using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Database is generic but GameDatabase has specialized access provdided through properties.
/// </summary>
public class GameDatabase
{
    public delegate void ItemLoaded(Database item);

    static GameDatabase m_gamedb = null;
    static Database m_db = null;
    Database currentUserDB = null;
    Database gameDB = null;
    Database reefBuildDB = null;
    float lastSaveTime = 0;
    bool saveDirty = false; // flags the game to save data at next update as researching very slow.

    public const float c_CurrencyConvert = 4.5f; // Real Currency -> Silly Currency. WARNING: If this changes, all items in iap/order items will need adjusting

    // string defines for oft accessed data 
    const string saveHSKey = "hs";      // record within which HighScores are stored (server database)
    const string saveHSClass = "snapper"; // parse class highscores stored within

    static Dictionary<string, int> eq = null;
    static Dictionary<string, int> er = null;

    string defaultUser = "Player";      // if user login fails, is this the default (for identifying noob players)
    string currentUser = "Player";      // current profile - handy to know for stat gathering and web download actions.

    /// <summary>
    /// Singleton access
    /// </summary>
    public static GameDatabase Instance
    {
        get {
            if (m_gamedb == null)
            {
                m_gamedb = new GameDatabase();
                GameSaver.Instance.RegisterRestoreDataCallback (RestoreDatabase);
                SocialNetworking.Instance.NotifyFriendValidatedCallback += NotifyFBFriendsLoaded;
            }
            return m_gamedb;
        }
    }

    public static string GetLevelSaveString (int island, int level)
    {
        return "CS"+island + "_" + level;
    }
    public static string GetLevelCompleteString (int island, int level)
    {
        return "CS" + island + "_" + level + "Done";
    }
    public static string GetLevelFlagString (int island, int level)
    {
        return GetLevelCompleteString (island, level) + "flg";
    }

    public static void NotifyFBFriendsLoaded (SocialNetworking.Friend friend)
    {
        Debug.Log ("Notify friend validated: " + friend.userID);
        if (FriendList.Instance != null)
                FriendList.Instance.Refresh ();
        Debug.Log ("Attempted to read parse scores: " + friend.userID);
        if (GameSaverParse.Instance != null)
        {
            GameSaverParse.Instance.ReadParseData (friend.userID, saveHSClass, saveHSKey, (json) => {
                    Debug.Log ("Friend data available for " + friend.userID);
                if (string.IsNullOrEmpty (json))
                    return;
                friend.DB = new Database ();
                friend.DB.LoadDatabase (json);
            });
        }
    }

    static void RestoreDatabase (string database, GameSaver.State state)
    {
        if (state == GameSaver.State.Reset)
        {
            Instance.currentUserDB = null;
            Instance.gameDB = null;
            Instance.reefBuildDB = null;
        }
        if (state == GameSaver.State.UserDataOnly)
        {
            if (Utils.IsWebDevice)
            {
                Instance.GameDB.SetBoolValue ("WDB", true);
                Instance.UserDB.SetBoolValue ("WDB", true);
            }
            if (GameSaverParse.Instance != null)
                GameSaverParse.Instance.ReadParseData (GameSaverParse.Instance.CurrentUser, saveHSClass, saveHSKey, null);
            string userName = Instance.UserDB.Name;
            int currentMoonSnailValue = Instance.UserDB.GetIntValue ("Moonsnail", 0);
            Database incomingData = new Database ();
            incomingData.LoadDatabase (database);
            // Incoming data that differs only slightly from the local save counter is ignored.
            if (Mathf.Abs (incomingData.GetIntValue ("moonsnail", 0) - currentMoonSnailValue) < 2)
                return;
            if (incomingData.GetIntValue ("moonsnail", 0) < currentMoonSnailValue)
            {
                Utils.Log ("Received data that appears to be older than what is on this device. Ask user what to do.");
            }
            // Add the incoming user data to the Database
            Instance.GameDB.RemoveSubDB (Instance.UserDB.Name);
            Database newUserDB = Instance.GameDB.CreateSubDB (userName);
            newUserDB.LoadDatabase (database);
            Instance.currentUserDB = newUserDB;
            Instance.UpdateCurrentUser ();
            GameSaver.Instance.SaveData (Instance.GameDB.ToString (), GameSaver.State.LocalOnly); // save locally.

            // It seems to be calling local load on level load when the login occurrs. The load is overriding this load. The
            // LevelLoader.. just need to reset it to the same loaded level as was then..
            if(SplashScreenController.Instance == null)
                if (LevelLoader.Instance != null)
                    LevelLoader.Instance.LoadLevel (Application.loadedLevelName, 0);
                else
                    Application.LoadLevel (Application.loadedLevelName);
        }
    }

    public bool GetUserOption (string name)
    {
        switch (name.ToLower ())
        {
            case "fullscreen":
            case "gestures":
            case "1080p":
                return PlayerPrefs.GetInt (name, 0) == 1;
            case "showobjectives":
            case "default3d":
                if (PlayerProfile.Instance == null)
                    return false;
                else
                    return PlayerProfile.Instance.GetProfileBool (name, false);
        }
        return false;
    }

    public void SetUserOption (string name, bool value)
    {
        switch (name.ToLower ())
        {
            case "fullscreen":
            case "gestures":
            case "1080p":
                PlayerPrefs.SetInt (name, value == true ? 1 : 0);
                break;
            case "showobjectives":
            case "default3d":
                if (PlayerProfile.Instance != null)
                    PlayerProfile.Instance.SetProfileBool (name, value);
                break;
        }
    }

    /// <summary>
    /// This is database for the current user instantiated in the incoming game database 
    /// </summary>
    /// <value>The user db.</value>
    public Database UserDB
    {
        get {
            if (currentUserDB != null)
                return currentUserDB;
            string currentUser = GameDB.GetStringValue ("CurrentUser", "");
            if (currentUser != string.Empty)
                SwitchUser (currentUser);
            return currentUserDB;
        }
    }

    /// <summary>
    /// Store the parse account name and password for this device. 
    /// </summary>
    /// <param name="name">name</param>
    /// <param name="password">password</param>
    public void SetParseInfo(string name, string password)
    {
        UserDB.SetStringValue ("parseuser", name);
        // The password is kept on this device only: the user data goes into the save and to the server.
        PlayerPrefs.SetString ("parsepass" + UserDB.Name, password);
        Save ();
    }
    public bool GetParseInfo(ref string name, ref string password)
    {
        if (!IsParseUser)
        {
            name = string.Empty;
            password = string.Empty;
            return false;
        }

        name = UserDB.GetStringValue("parseuser", string.Empty);
        password = PlayerPrefs.GetString("parsepass" + UserDB.Name, string.Empty);
        return IsParseUser;
    }
    public bool IsParseUser
    {
        get{
            return !string.IsNullOrEmpty (UserDB.GetStringValue("parseuser",string.Empty));
        }
    }

    /// <summary>
    /// Determines whether this instance is game premium.
    /// </summary>
    /// <value><c>true</c> if this instance is game premium; otherwise, <c>false</c>.</value>
    public bool IsGamePremium
    {
        get {
            if (ApplicationState.IsPremium || ApplicationState.IsFreeToPlay || UserPreferences.Instance.GodMode)
                return true;
            return UserDB.GetBoolValue ("blowfat", false);
        }
        set {
            UserDB.SetBoolValue ("blowfat", value);
        }
    }

    /// <summary>
    /// Gets a value when the coin doubler item is available...
    /// </summary>
    /// <value><c>true</c> if this instance has power up; otherwise, <c>false</c>.</value>
    public bool HasCoinDoubler
    {
        get {
            return UserDB.GetBoolValue ("glern", false);
        }
        set {
            UserDB.SetBoolValue ("glern", value);
        }
    }

    /// <summary>
    /// Checks if has fish collection.
    /// </summary>
    /// <returns><c>true</c>, if fish collection was hased, <c>false</c> otherwise.</returns>
    /// <param name="col">Col.</param>
    public bool HasFishCollection (int col)
    {
        return UserDB.GetBoolValue ("wormbog" + col, false);
    }

    /// <summary>
    /// Sets the fish collection.
    /// </summary>
    /// <param name="col">Col.</param>
    /// <param name="value">If set to <c>true</c> value.</param>
    public void SetFishCollection (int col, bool value)
    {
        UserDB.SetBoolValue ("wormbog" + col, value);
    }

    /// <summary>
    /// Gets a value indicating whether this instance is this show the buy wall.
    /// </summary>
    /// <value><c>true</c> if this instance is show buy wall; otherwise, <c>false</c>.</value>
    public bool IsShowBuyWall
    {
        get {
            if (IsGamePremium)
                return false;
            return UserDB.GetBoolValue ("glowfish", false) && Config.GetBool ("ShowBuyWall", false).Value;
        }
        set {
            UserDB.SetBoolValue ("glowfish", value);
            Save ();
        }
    }

    /// <summary>
    /// This is the current Level Save database
    /// </summary>
    /// <value>The level save DB.</value>
    public Database LevelSaveDB
		{
			get {
                return UserDB.GetSubDB ( GameState.Instance.LevelSaveString); }
		}
    /// <summary>
    /// This is the current Level objectives.
    /// </summary>
    /// <value>The objectives DB.</value>
    public Database ObjectivesDB
    {
        get {  return UserDB.GetSubDB("obj", true); }
    }

    /// <summary>
    /// This is the current Level unlocks
    /// </summary>
    /// <value>The unlock DB.</value>
    public Database UnlockDB
    {
        get { return UserDB.GetSubDB("ul", true); }
    }

    /// <summary>
    /// This is the current Level achivements
    /// </summary>
    /// <value>The achivements DB.</value>
    public Database AchivementDB
    {
        get { return UserDB.GetSubDB("ach", true); }
    }

    /// <summary>
    /// Determines whether this instance has level save information.
    /// </summary>
    /// <returns><c>true</c> if this instance has level save information; otherwise, <c>false</c>.</returns>
    public bool HasLevelSaveInformation
    {
        get { return LevelSaveDB != null; }
    }
    /// <summary>
    /// This is the current Level tutorial state
    /// </summary>
    /// <value>The tutorial DB.</value>
    public Database TutorialDB
    {
        get {
            if (UserDB.GetSubDB ("Tut", false) == null)
                UserDB.CreateSubDB ("Tut");
            return UserDB.GetSubDB ("Tut", false); }
    }

    /// <summary>
    /// This database tracks global variables that determine game progresses
    /// </summary>
    /// <value>The metagame DB.</value>
    public Database MetaGameDB
    {
        get {
            if (UserDB.GetSubDB ("Meta", false) == null)
                UserDB.CreateSubDB ("Meta");
            return UserDB.GetSubDB ("Meta", false);
        }
    }
    /// <summary>
    /// This is the current Level trap state
    /// </summary>
    /// <value>The trap DB.</value>
    public Database TrapDB
    {
        get {
            return UserDB.GetSubDB ("traps", true); }
    }

    /// <summary>
    /// This is the Application logged in users database access to high scores
    /// Application user object can only store one such database.
    /// </summary>
    /// <value>The high scores.</value>
    public Database HighScores
    {
        get { // use created database if present else use the creation step.
            if (UserDB.GetSubDB ("HS", false) == null)
                UserDB.CreateSubDB ("HS");
            return UserDB.GetSubDB ("HS", false); 
        }
    }

    /// <summary>
    /// Write the current high score database to the cloud so that it can be read 
    /// </summary>
    public void FlushHighScoresToParse ()
    {
            Debug.Log ("Flush high scores to Parse");
            if (GameSaverParse.Instance != null && GameSaverParse.Instance.IsLoggedIn)
        {
            Debug.Log ("Saving...");
            GameSaverParse.Instance.SaveParseData (GameSaverParse.Instance.CurrentUser, saveHSClass, saveHSKey, HighScores.ToString ());
        }
    }

    /// <summary>
    /// Determines lifetime score 
    /// </summary>
    /// <value>The lifetime score.</value>
    public int LifetimeScore
    {
        get {
            int score = 0;
            HighScores.EnumIntEntries ((s, x) => { score += x; return true; });
            return score;
        }
    }

    /// <summary>
    /// Gets or sets the XP.
    /// </summary>
    /// <value>The xp.</value>
    public int XP
    {
        get {
            // converted XP is 1/500 of the lifetime score.
            return LifetimeScore / 500 + UserDB.GetIntValue ("XP", 0);
        }
        set {
            // Note: to set the expected upper bound value for the XP, you set the 'converted' amount to the negative value as that is expected
            // to be
            value -= (LifetimeScore / 500);
            UserDB.SetIntValue ("XP", value);
        }
    }

    /// <summary>
    /// This database is used to track meta game items using game play.
    /// </summary>
    /// <value>The metagame DB.</value>
    public bool IsMetagameItemCollected (string name)
    {
        bool isCollected = false;
        name = name.ToLower ();
        Instance.MetaGameDB.EnumSubDatabases ((island) => { 
            island.EnumSubDatabases ((level) => {
                level.EnumBoolEntries ((n, v) => {
                    if (n == name) isCollected |= v;
                    if (isCollected) return false;
                    return true;
                });
                if (isCollected) return false;
                return true;
            });
            if (isCollected) return false;
            return true;
        });
        return isCollected;
    }

        /// <summary>
        /// Contains the game database current reef to be used for the builder reef
        /// REFACTORED: This is done because the appaccel functionality (uber buy from website) caused the current reef to be assigned to the user db
        /// which was placed in the game reef database. The general purposes here are generic and so the reef db is refactored out of the user db
        /// where it shouldn't be stored.
        /// </summary>
        /// <value>The reef DB.</value>
        public Database CurrentReefDB {
            get {
                    if (UserDB.GetSubDB ("currentReefDB", false) == null)
                        UserDB.CreateSubDB ("currentReefDB");
                    return UserDB.GetSubDB ("currentReefDB", false);
            }
        }

    /// <summary>
    /// This is the current game play reef builder items database
    /// </summary>
    /// <value>The reef DB.</value>
    public Database ReefBuilderItems
    {
        get { 
                if(reefBuildDB == null)
                    reefBuildDB = UserDB.GetSubDB ("i", true);
                return reefBuildDB;
        }
    }

    /// <summary>
    /// Gets the game db.
    /// </summary>
    /// <value>The game db.</value>
    public Database GameDB
    {
        get {
            if (gameDB != null) return gameDB;
            if (GameSaver.Instance.CurrentData != string.Empty)
            {
                gameDB = new Database ();
                gameDB.LoadDatabase (GameSaver.Instance.CurrentData);
            }
            if (gameDB == null)
            {
                gameDB = GetNewGameDatabase ();
                DatabaseManager.Instance.ManageDatabase ("GameDB", gameDB, true);
            }
            return gameDB;
        }
    }

    /// <summary>
    /// Gets the current parse user.
    /// </summary>
    /// <value>The current parse user.</value>
    /// 
    public string CurrentParseUser
    {
        get{
            // KLDUGE - Not the pretties way to return null but Sparse.GetParseInfo can throw error if userDB is null
            if (currentUserDB == null)
                return null;
            return currentUserDB.GetStringValue ("parseuser", "");
        }
    }

    /// <summary>
    /// Gets the name of the current user.
    /// </summary>
    /// <value>The name of the current user.</value>
    public string CurrentUser
    {
			get {
			if (Config.GetBool("inheritprofile", false).Value && SocialNetworking.Instance != null && SocialNetworking.Instance.IsLoggedIn)
					return SocialNetworking.Instance.Player.name;
				return currentUser;
			}
        set {
            if (CurrentUser.ToLower () != value.ToLower ())
                SwitchUser (value);
        }
    }

    /// <summary>
    /// Gets or sets the number of trial levels played.
    /// </summary>
    /// <value>The trial levels played.</value>
    public int TrialLevelPlayed
    {
        get {
                    if (IsGamePremium == true)
                        return 0;

                return GameDB.GetIntValue ("antlercoral", 0); }
        set {
            GameDB.SetIntValue ("antlercoral", value);
        }
    }

    /// <summary>
    /// Gets the game play sessions.
    /// </summary>
    /// <value>The game play sessions.</value>
    public int GamePlaySessions
    {
        get { return UserDB.GetIntValue("Sessions", 0); }
        set {
            UserDB.SetIntValue("Sessions", value);
        }
    }

    public int SessionsSincePurchase
    {
        get { return UserDB.GetIntValue("PSession", 0); }
        set {
            UserDB.SetIntValue("PSession", value);
        }
    }

    /// <summary>
    /// Manages the database for key items
    /// </summary>
    void UpdateCurrentUser ()
    {
            reefBuildDB = null;
            DatabaseManager.Instance.ManageDatabase ("User", currentUserDB, true);
            DatabaseManager.Instance.ManageDatabase ("obj", ObjectivesDB, true);
            DatabaseManager.Instance.ManageDatabase ("ach", AchivementDB, true);
        Wallet.Instance.PurchasedCoins = UserDB.GetFloatValue ("yellowstripedgoatfish", 0) / c_CurrencyConvert;
        if (PlayerProfile.Instance != null)
        {
            PlayerProfile.Instance.ProfileDatabase = UserDB;
            PlayerProfile.Instance.SystemProfileDatabase = GameDB;
        }
        Store.Instance.UpdateAllItems ();
    }

    public bool HasPlayedLevel(Database db, int island, int level, GameState.PlayMode mode)
    {
        return db.HasInt ("I" + island + "L" + level + mode);
    }

    public bool HasPlayedLevel(int island, int level, GameState.PlayMode mode)
    {
        return HasPlayedLevel (GameDatabase.Instance.HighScores, island, level, mode);
    }

    public int GetHighLevelScore(Database db, int island, int level, GameState.PlayMode mode)
    {
        return db.GetIntValue ("I" + island + "L" + level + mode);
    }
    
    public void SetHighLevelScore(Database db, int island, int level, GameState.PlayMode mode, int score)
    {
        db.SetIntValue ("I" + island + "L" + level + mode, score);
    }

    public int GetHighLevelScore(int island, int level, GameState.PlayMode mode)
    {
        return GetHighLevelScore (HighScores, island, level, mode);
    }
    
    public void SetHighLevelScore(int island, int level, GameState.PlayMode mode, int score)
    {
        SetHighLevelScore (HighScores, island, level, mode, score);
    }

    /// <summary>
    /// Gets the friend list by typeof(lifetime).
    /// </summary>
    /// <returns>The friend list by lifetime.</returns>
    public SortedList <string, SocialNetworking.Friend> GetFriendListByLifetime ()
    {
        SortedList <string, SocialNetworking.Friend> friends = new SortedList<string, SocialNetworking.Friend> ();

        SocialNetworking.Instance.Player.DB = HighScores;
        SocialNetworking.Instance.EnumerateFriends ((friend) => {
            if (friend.validated == false )
                return true; // no data for you!
            string key = string.Format ("{0:D8}", (Int32.MaxValue - friend.lifetimeScore)) + friend.userID;
            friends.Add (key, friend);
            return true;
        }, false);
        return friends;
    }

    /// <summary>
    /// Gets the friend list for level.
    /// </summary>
    /// <returns>The friend list for level.</returns>
    /// <param name="island">Island.</param>
    /// <param name="level">Level.</param>
    public SortedList <string, SocialNetworking.Friend> GetFriendListForLevel (int island, int level)
    {
        SortedList <string, SocialNetworking.Friend> friends = new SortedList<string, SocialNetworking.Friend> ();
        SocialNetworking.Instance.Player.DB = HighScores;
        SocialNetworking.Instance.EnumerateFriends ((friend) => {
            if (friend.validated == false)
                return true; // no data for you!
            if (friend.DB == null)
                return true; // no data for you!
            if(HasPlayedLevel(friend.DB, island, level,GameState.Instance.CurrentPlayMode) == false)
                return true; // no data for you!
            
            int score = GetHighLevelScore (friend.DB, island, level, GameState.Instance.CurrentPlayMode);
            if (score == 0)
                return true;
            string key = string.Format ("{0:D8}{1:D8}", score, friend.lifetimeScore) + friend.userID;
            friends.Add (key, friend);
            return true;
        }, true);
        return friends;
    }
    /// <summary>
    /// Will switch the database that is being used to record stats for the next user.
    /// This will need to ...
    /// a) Disconnect all current varaibles associated with the hiearchy
    /// b) Switch the higher level hiearchy item - done via DatabaseManager
    /// c) reconnect the low-level varaibles with the new variable
    /// d) (NEW) If this is a database that has been registed as Parse supported, then load the parse data and use that instead of the database that
    ///          was in the game saver... (done in gamesaver perhaps)
    ///          
    ///          Then the database can be stats gathered(Register the database will a unique ID and that should be taken care of).
    /// </summary>
    /// <param name="user">User.</param>
    public void SwitchUser (string newUser)
    {
        string userName = "user_" + newUser; // make player part of the current database.
        userName = DatabaseLoader.ValidateName(userName);
        var newDB = GameDB.GetSubDB (userName, false);
        currentUserDB = newDB;
        if (currentUserDB == null)
        {
            currentUserDB = GameDB.CreateSubDB (userName);
                Wallet.Instance.PurchasedCoins = Config.GetFloat ("StartingCoins", 1000).Value;
                UserDB.SetStringValue ("PlayerName", newUser); // new user write their real name
            if (PlayerProfile.Instance != null)
            {
                UserDB.SetFloatValue ("yellowstripedgoatfish", Wallet.Instance.PurchasedCoins * c_CurrencyConvert);
                PlayerProfile.Instance.ProfileDatabase = UserDB;
                PlayerProfile.Instance.SystemProfileDatabase = GameDB;
                PlayerProfile.Instance.SetProfileBool ("showobjectives", true);
                PlayerProfile.Instance.SetProfileBool ("default3d", true);
                PlayerProfile.Instance.SetProfileBool ("camerapoi", true);
                PlayerProfile.Instance.SetProfileBool ("reefdaynightenabled", true);
                
                PlayerProfile.Instance.SetProfileBool ("showfishnames", true);
                PlayerProfile.Instance.SetProfilefloat ("reefdaynightrate", 0.25f);
            }
        }
        GameDB.SetStringValue ("CurrentUser", newUser);
        UpdateCurrentUser ();

        bool userChanged = currentUser != null && currentUser.ToLower () != newUser.ToLower ();
        currentUser = newUser;
        Utils.Log ("Switched user to " + newUser);

        // Attempt to load the high scores for the current user...
        // Send this information to the server...
       if (userChanged && Config.GetBool ("server", true).Value)
       {
            // KLUDGE enhancement for true login support as well.
            if (currentUserDB.HasString ("parseuser") && PlayerPrefs.HasKey ("parsepass" + currentUserDB.Name))
            {
                Utils.Log ("Authenticate parse user");
                if(GameSaverParse.Instance != null)
                    GameSaverParse.Instance.AuthenticateUser (currentUserDB.GetStringValue ("parseuser", ""), PlayerPrefs.GetString ("parsepass" + currentUserDB.Name, ""), false);
            }
            else
            {
                Utils.Log ("Detatching user from parse");
                if (GameSaverParse.Instance != null)
                    GameSaverParse.Instance.DetachUser ();
            }
        }
            Save ();
    }

    public void ForceFlushDatabase()
    {
        // determine if the game is in need of saving and if so then save it...
        if (saveDirty)
        {
            lastSaveTime = -15;
            ProcessSave ();
        }
    }

    void OnDisable()
    {
        ForceFlushDatabase ();
    }

    /// <summary>
    /// Processes the save. Saving of the game is dependent on achivemnets and other auto-updating items.
    /// A high load pressure will exist if the databse always saved - bad for webby devices.
    /// </summary>
    public void ProcessSave ()
    {
                    // assume this is needed on all platforms to prevent dup achievements - do nothing for platform specific store
        if (Time.realtimeSinceStartup < lastSaveTime + 15)
            return;
        AchievementManager.Instance.UpdateAchievementData ();
        UserDB.SetFloatValue ("yellowstripedgoatfish", Wallet.Instance.PurchasedCoins * c_CurrencyConvert);

        UserDB.SetIntValue ("moonsnail", UserDB.GetIntValue ("MoonSnail", 0) + 1); // Update the move snail counter to detect which database is the latest.
        // Save the local database perhaps 32768 wants to right this.
        GameSaver.Instance.SaveData (GameDB.ToString (8192, false), GameSaver.State.LocalOnly);
        if (Config.GetBool ("server", true).Value)
        {
            // save the user data with an expanded buffer of 1024
            GameSaver.Instance.SaveData (UserDB.ToString (1024, false), GameSaver.State.UserDataOnly);
        }
        lastSaveTime = Time.realtimeSinceStartup;
        saveDirty = false;
    }

    public bool IsDirty { get { return saveDirty; } }

    /// <summary>
    /// This will ensure a quick save
    /// </summary>
    public void SaveFast()
    {
        saveDirty = true;
        lastSaveTime = -15;
    }

    /// <summary>
    /// Save the game data.
    /// </summary>
    /// /// <param name="flush"> used when a save needs to happen immediately.</param>
    public void Save (bool flush = false)
    {
        saveDirty = true;
        if(flush)
            ForceFlushDatabase ();
    }

    /// <summary>
    /// Resets the game database.
    /// </summary>
    public void ResetGameDatabase ()
    {
            DatabaseManager.Instance.ReplaceDatabase ("GameDB", GetNewGameDatabase ());
            gameDB = DatabaseManager.Instance.FindDatabase ("GameDB");
            currentUserDB = null;
            reefBuildDB = null;
            Save (); 
    }

    /// <summary>
    /// Enumerates the users.
    /// </summary>
    /// <param name="callback">Callback.</param>
    public void EnumerateUsers (Database.EnumSubDatabaseCallback callback)
    {
        GameDB.EnumSubDatabases((db) => {
            if (db.Name.ToLower ().Contains ("user_"))
                callback (db);
            return true;
        });
    }
    /// <summary>
    /// Use to reset the current user database this is included to reset the player achievements when running the profile choice mode on the start scene.
    /// </summary>
    public void ResetCurrentUserDatabase ()
    {
        string userName = DatabaseLoader.ValidateName ("user_" + currentUser);
        if (GameDB.GetSubDB (userName) != null)
        {
            GameDB.RemoveSubDB (userName);
            currentUserDB = GameDB.CreateSubDB (userName);
            reefBuildDB = null;
            SetNewUserDatabase(currentUserDB, currentUser);
            DatabaseManager.Instance.ReplaceDatabase ("User", currentUserDB); // cascade out to the UserDB which is and needs to track the current users database.
            DatabaseManager.Instance.ManageDatabase ("obj", ObjectivesDB, true);
            DatabaseManager.Instance.ManageDatabase ("ach", AchivementDB, true);
            Save (); // required as the resetting of the user DB is by command line or choice makes the database not save automatically to the file system.
        }
    }

    public string ReefItemMaterialName(string identifier, string dbName)
    {
        if (ReefBuilderItems == null)
        {
            Utils.LogError ("Could Not Add reef item, ReefBuilderItems db is null.");
            return string.Empty;
        }
        var srcDB = ReefItemData.DB.GetSubDB (identifier, false);
        if (srcDB == null)
            return string.Empty;
        var dstDB = srcDB.GetSubDB (dbName, false);
        if (dstDB == null)
            return string.Empty;
        return dstDB.GetStringValue ("MaterialName", string.Empty);
    }
		public Material ReefItemMaterial(string identifier, string dbName)
		{
            // Need to do a good old fashioned check on mateiral manager here otherwise the code will fall over when running the editor before main, OR when returning to the mainpage.
            if (MaterialManagement.Instance == null)
                return null;
			return MaterialManagement.Instance.FindMaterial(ReefItemMaterialName(identifier,dbName));
		}
    public int ReefItemCount(string identifier, string dbName)
    {
        var user = UnlockDB.GetSubDB (identifier, false);
        if (user != null)
        {
            var uDB = user.GetSubDB (dbName, false);
            if (uDB != null)
            {
                if (uDB.HasInt ("cnt"))
                {
                    return uDB.GetIntValue ("cnt");
                }
            }
        }

        if (ReefBuilderItems == null)
        {
            Utils.LogError ("Could Not Add reef item, ReefBuilderItems db is null.");
            return 0;
        }
        var rDB = ReefBuilderItems.GetSubDB (identifier, false);
        if (rDB == null)
            return 0;
        var db = rDB.GetSubDB (dbName, false);
        if (db == null)
            return 0;
        return db.GetIntValue ("count");
    }
    public bool AddReefItem(string identifier, string dbName, int num)
    {
        // Update the registry so we know how many items have been gathered overall
        var user = UnlockDB.GetSubDB (identifier, true);
        if (user != null) {
			var uDB = user.GetSubDB (dbName, true);
			if (uDB != null) {
				uDB.SetIntValue ("cnt", uDB.GetIntValue ("cnt", 0) + num);
				Save (true);
				return true;
			}
		}
        if (ReefBuilderItems == null)
        {
            Utils.LogError ("Could Not Add reef item, ReefBuilderItems db is null.");
            return false;
        }
        var rDB = ReefBuilderItems.GetSubDB (identifier, false);
        if (rDB == null)
        {
            Utils.LogError ("Could not get ReefBuilderItems subdatabase: " + identifier + ". May not have been loaded properly.");
            return false;
        }
        var db = rDB.GetSubDB (dbName, false);
        if (db == null)
        {
            Utils.LogError ("Could not get ReefBuilderItems subdatabase: " + identifier + "/" + dbName);
            return false;
        }
        int currentNum = db.GetIntValue ("count", 0);
        db.SetIntValue ("count", currentNum + num);
        Save (true);
        return true;
    }

    public bool RemoveReefItem (string identifier, string dbName, int num = 1)
    {
        var user = UnlockDB.GetSubDB (identifier, true);
        if (user != null) {
			var uDB = user.GetSubDB (dbName, true);
			if (uDB != null) {
				uDB.SetIntValue ("cnt", uDB.GetIntValue ("cnt", 0) - num);
				Save (true);
				return true;
			}
		}
        if (ReefBuilderItems == null)
        {
            Utils.LogError ("Could Not Add reef item, ReefBuilderItems db is null.");
            return false;
        }
        var rDB = ReefBuilderItems.GetSubDB (identifier, false);
        if (rDB == null)
        {
            Utils.LogError ("Could not get ReefBuilderItems subdatabase: " + identifier + ". May not have been loaded properly.");
            return false;
        }
        var db = rDB.GetSubDB (dbName, false);
        if (db == null)
        {
            Utils.LogError ("Could not get ReefBuilderItems subdatabase: " + identifier + "/" + dbName);
            return false;
        }
        int currentNum = db.GetIntValue ("count", 0);
        if (currentNum < num)
        {
            Utils.LogError ("Cannot remove " + num + " of item " + identifier + "_" + dbName + ". There are only " + currentNum + " in the database.");
            return false;
        }
        currentNum -= num;
        db.SetIntValue ("count", currentNum);
        Utils.Log ("Removed " + num + " from " + db.Name);
        Save (true);
        return true;
    }

    public bool UnlockReefItem (string identifier, string dbName)
    {
        var user = UnlockDB.GetSubDB (identifier, true);
        if (user != null) {
			var uDB = user.GetSubDB (dbName, true);
			if (uDB != null)
				uDB.SetBoolValue ("unl", true);
			Save (true);
			return true;
		}
        if (ReefBuilderItems == null)
        {
            Utils.LogError ("Could Not Add reef item, ReefBuilderItems db is null.");
            return false;
        }
        var rDB = ReefBuilderItems.GetSubDB (identifier, true);
        if (rDB == null)
        {
            Utils.LogError ("Could not get ReefBuilderItems subdatabase: " + identifier + ". May not have been loaded properly.");
            return false;
        }
        var db = rDB.GetSubDB (dbName, true);
        if (db == null)
        {
            Utils.LogError ("Could not get ReefBuilderItems subdatabase: " + identifier + "/" + dbName);
            return false;
        }
        db.SetBoolValue ("locked", false);
        Save ();
        return true;
    }

    public bool IsReefItemLocked (string identifier, string dbName, bool defaultValue)
    {
        // look in the unlocked db first...
        var user = UnlockDB.GetSubDB (identifier, false);
        if (user != null) {
            var uDB = user.GetSubDB (dbName, false);
            if (uDB != null) {
					if(uDB.HasBool("unl"))
						return !uDB.GetBoolValue("unl", !defaultValue);
			}
		}
        if (ReefBuilderItems == null)
        {
            return defaultValue; 
        }
        var rDB = ReefBuilderItems.GetSubDB (identifier, false);
        if (rDB == null)
        {
            return defaultValue;
        }
        var db = rDB.GetSubDB (dbName, false);
        if (db == null)
        {
            return defaultValue;
        }
        return db.GetBoolValue ("locked", defaultValue);
    }

    public bool LockReefItem (string identifier, string dbName)
    {
        if (ReefBuilderItems == null)
        {
            Utils.LogError ("Could Not Add reef item, ReefBuilderItems db is null.");
            return false;
        }
        var rDB = ReefBuilderItems.GetSubDB (identifier, false);
        if (rDB == null)
        {
            Utils.LogError ("Could not get ReefBuilderItems subdatabase: " + identifier + ". May not have been loaded properly.");
            return false;
        }
        var db = rDB.GetSubDB (dbName, false);
        if (db == null)
        {
            Utils.LogError ("Could not get ReefBuilderItems subdatabase: " + identifier + "/" + dbName);
            return false;
        }
        db.SetBoolValue ("locked", true);
        Save ();
        return true;
    }

    public bool SetReefItemVisibility (string identifier, string dbName, bool visible)
    {
        // there is no user item here - only registry item for locking...
        if (ReefBuilderItems == null)
        {
            Utils.LogError ("Could Not Add reef item, ReefBuilderItems db is null.");
            return false;
        }
        var rDB = ReefBuilderItems.GetSubDB (identifier, false);
        if (rDB == null)
        {
            Utils.LogError ("Could not get ReefBuilderItems subdatabase: " + identifier + ". May not have been loaded properly.");
            return false;
        }
        var db = rDB.GetSubDB (dbName, false);
        if (db == null)
        {
            Utils.LogError ("Could not get ReefBuilderItems subdatabase: " + identifier + "/" + dbName);
            return false;
        }
        db.SetBoolValue ("shown", visible);
        Save ();
        return true;
    }

    /// <summary>
    /// Sets the new user database.
    /// </summary>
    /// <param name="db">Db.</param>
    /// <param name="user">User.</param>
    Database SetNewUserDatabase (Database db, string user)
    {
        if (user == string.Empty)
            return null;
        db.Name = DatabaseLoader.ValidateName ("user_" + user);
        db.CreateSubDB ("MetaGame");
        db.CreateSubDB ("HighScores"); // high scores 

        return db;
    }

    /// <summary>
    /// Gets the new game database.
    /// </summary>
    /// <returns>The new game database.</returns>
    Database GetNewGameDatabase ()
    {
        Database db = new Database ();
        currentUser = defaultUser;
        db.AddStringEntry ("CurrentUser", currentUser);
        return db;
    }
}
