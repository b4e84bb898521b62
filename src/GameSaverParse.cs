/*
 * Keeps one player's save string in step with a Parse backend. AuthenticateUser or CreateNewUser
 * starts a Parse task and sets currentState. Update then polls that task through dispatch each
 * frame. After a login, ReadParseData fetches the save record and caches it by user, class and
 * key. It queues the result, and Update hands it to GameSaver on the main thread. Saves go the
 * other way: GameSaver calls SaveGameCallback, which holds data back while a save task runs and
 * otherwise passes it to SaveParseData. Saving stays off until a read of the saveClass/saveKey
 * record has returned its first query.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System;
using Parse;

public class GameSaverParse : MonoBehaviour
{
    /// <summary>
    /// Only Authenticate and Create have checks registered with dispatch, and Update turns dispatch
    /// off in None and LoggedIn.
    /// </summary>
    public enum ParseState
    {
        None = 0,
        Create,
        Authenticate,
        LoggedIn,
    };

    private const string SaveConfigKey = "SaveLocation";
    /// <summary>
    /// saveClass and saveKey pick the Parse class and field that hold the game save. ReadParseData
    /// compares them case-insensitively to decide when saving may start.
    /// </summary>
    public string saveKey = "spinylumpsucker";
    public string saveClass = "hammerhead";
    public string currentUser = "player";
    /// <summary>
    /// Holds data given to SaveGameCallback while a save task is still running. Update resubmits it
    /// once isPending is cleared.
    /// </summary>
    public string newData;
    /// <summary>
    /// Set when SaveGameCallback starts a save, and cleared in Update when saveTask has finished.
    /// </summary>
    public bool isPending = false;

    /// <summary>
    /// Assigned in Start only when the server config is on, so Instance stays null otherwise.
    /// </summary>
    private static GameSaverParse s_parse;
    public static GameSaverParse Instance { get { return s_parse; } }

    public bool IsAuthenticating {
        get { return isAuthenticating; }
        set { isAuthenticating = value; }
    }

    public bool IsDataSetLoaded {
        get { return dataLoaded; }
    }

    public string CurrentUser {
        get { return currentUser; }
    }

    private ParseState currentState = ParseState.None;
    public bool isAuthenticating = false;
    /// <summary>
    /// Turned on by ReadParseData for the save record. SaveParseData refuses to run until then.
    /// </summary>
    private bool IsOkToSave = false;
    private ParseUser user;
    private Task<IEnumerable<ParseObject>> queryObjects;
    private Action loginCallback;
    private bool createOnFail;
    private bool dataLoaded;

    private Task saveTask;
    private ParseObject saveObj;
    private string saveDataPendingNotify;
    private string lastRestoredData;

    /// <summary>
    /// Local copy of each record, keyed by DataKey. Entries also carry the Parse object id and the
    /// lock flag that SaveParseData uses.
    /// </summary>
    private Dictionary<string, ParseCache> cache;

    private string userName;
    private string userPassword;
    private Task<ParseUser> authUser;
    private Task createUser;
    private ParseUser newUser;
    private StateDispatch dispatch;
    private List<ParseEvent> parseEvents;
    /// <summary>
    /// Filled from Parse task continuations and drained by Update. Every access happens under a
    /// lock on the list itself.
    /// </summary>
    private List<ParseDataLoadCallback> parseDataCallback;

    public bool IsLoggedIn {
        get {
            // True once CheckAuthenticate has stored the user, as long as IsAuthenticating is
            // false.
            return user != null && !IsAuthenticating;
        }
    }

    string DataKey(string username, string className, string key)
    {
        // Plain concatenation with no separator: user "p1", class "Save" and key "slot" give
        // "p1Saveslot".
        return username + className + key;
    }

    string DataKey(string className, string key)
    {
        // Uses the signed-in Parse user's name, so a current Parse user must exist.
        return DataKey(ParseUser.CurrentUser.Username, className, key);
    }

    ParseCache GetCache(string key)
    {
        // A lookup never misses. An unknown key gets a new empty entry added, so even reads of
        // absent data add to the cache.
        ParseCache result;
        if (cache.TryGetValue (key, out result)) {
            return result;
        } else {
            result = new ParseCache(null, null);
            cache.Add(key, result);
            return result;
        }
    }

    /// <summary>
    /// Get the specified user's data. This is just from the local cache, you must ensure you've called RefreshParseData before hand to get live data from
    /// the server
    /// </summary>
    /// <param name="username">Username.</param>
    /// <param name="className">Class name.</param>
    /// <param name="key">Key.</param>
    public string GetUserData(string username, string className, string key)
    {
        ParseCache keyCache = GetCache(DataKey(username, className, key));
        if (keyCache != null) {
            return keyCache.data;
        }

        return null;
    }

    public string GetUserData(string className, string key)
    {
        return GetUserData(ParseUser.CurrentUser.Username, className, key);
    }

    public void SetUserData(string username, string className, string key, string data)
    {
        // Writes only the local cache; nothing is sent to Parse here.
        ParseCache keyCache = GetCache(DataKey(username, className, key));
        if (keyCache != null) {
            keyCache.data = data;
        }
    }

    public bool IsDataAvailable(string username, string className, string key)
    {
        // The catch covers calls made before Start has created the cache, which then report false.
        try {
            string result = GetCache(DataKey(username, className, key)).data;

            // Returns true only when the cached string is not null or empty.
            return !string.IsNullOrEmpty(result);
        } catch { }

        return false;
    }

    public bool IsDataAvailable(string className, string key)
    {
        return IsDataAvailable(ParseUser.CurrentUser.Username, className, key);
    }

    private void CheckCreateState()
    {
        // Runs each frame while in Create, and returns until SignUpAsync has finished.
        if(createUser == null|| currentState != ParseState.Create)
        {
            return;
        }

        if(!createUser.IsCompleted)
        {
            return;
        }

        Debug.Log ("User create completed");
        // Leaving Create here means a failed sign-up rests in None, where dispatch is off.
        currentState = ParseState.None;

        if (!createUser.IsFaulted && !createUser.IsCanceled) {
            // Signs in with the kept credentials and createOnFail false, so a later login failure
            // does not loop back into another sign-up.
            AuthenticateUser (userName, userPassword, false, loginCallback);
            // The one-space string reaches GameSaver unless it was also the last data restored.
            NotifyDataRestored (" ");
        } else {
            Debug.Log ("There was an error creating the user");
        }

        createUser = null;
    }

    private void CheckAuthenticate()
    {
        // Runs each frame while in Authenticate. Nothing happens until LogInAsync has completed.
        if(authUser == null || currentState != ParseState.Authenticate)
        {
            return;
        }

        if(!authUser.IsCompleted)
        {
            return;
        }

        // Dropping to None first turns dispatch off, so this completion is handled once whatever
        // the outcome.
        currentState = ParseState.None;

        Debug.Log("Authenicate - ContinueWith returned");

        try {
            if (!authUser.IsCanceled && !authUser.IsFaulted) {
                Debug.Log("The parse object is completed");
    
                // Reading Result sits inside the try, so an exception here also leads to the
                // failure path below.
                user = authUser.Result;
                currentUser = ParseUser.CurrentUser.Username;
    
                Debug.Log("The user logged into Parse successfully: " + user.ObjectId);

                if(loginCallback != null)
                {
                    loginCallback();
                }

                // ReadParseData checks IsLoggedIn, which needs user (set above) and
                // IsAuthenticating to be false. The flag is only cleared after this call.
                ReadParseData(currentUser, saveClass, saveKey, NotifyDataRestored);

                currentState = ParseState.LoggedIn;

                IsAuthenticating = false;

                return;
            }
        } catch(Exception pe)
        {
            Debug.Log ("An exception occurred during authentication " + pe.Message + "-" + pe.StackTrace);
        }

        // Reached on a fault, a cancel or an exception. With createOnFail set, the same
        // credentials are tried as a new account; otherwise the caller hears of the failure.
        if (createOnFail) {
            Debug.Log ("Failed to authenticate. Attempt to create");
            CreateNewUser (userName, userPassword, string.Empty, loginCallback);
        } else if (loginCallback != null) {
            loginCallback();
        }
    }

    /// <summary>
    /// Logs out the current session first. The credentials and callback are kept for the
    /// sign-in that CheckCreateState starts once the sign-up succeeds.
    /// </summary>
    public void CreateNewUser(string username, string password, string email, Action callback = null)
    {
        Debug.Log ("Attempt to create a new user " + username);

        ParseUser.LogOut ();
        loginCallback = callback;
        userName = username;
        userPassword = password;

        newUser = new ParseUser ();
        newUser.Username = username;
        newUser.Password = password;
        if (!string.IsNullOrEmpty (email)) {
            newUser.Email = email;
        }

        // From here Update polls createUser through CheckCreateState.
        currentState = ParseState.Create;
        createUser = newUser.SignUpAsync ();
    }

    /// <summary>
    /// Authenticate a user with Parse. The current local data is overwritten with Parse data if successfull only.
    /// </summary>
    /// <param name="username">Username.</param>
    /// <param name="password">Password.</param>
    public void AuthenticateUser(string username, string password, bool createOnFail = false, Action callback = null)
    {        
        ParseUser.LogOut ();

        Debug.Log ("Authenticate Parse user: " + username);
        loginCallback = callback;
        userName = username;
        userPassword = password;
        // CheckAuthenticate reads createOnFail if this login fails.
        this.createOnFail = createOnFail;

        userName = username;
        userPassword = password;
        // From here Update polls authUser through CheckAuthenticate each frame.
        currentState = ParseState.Authenticate;
        authUser = ParseUser.LogInAsync(username, password);
    }

    public void DetachUser()
    {
        // Clearing user makes IsLoggedIn false, which stops reads, saves and SaveGameCallback. The
        // Parse session itself is left as it is.
        user = null;
    }

    public void SaveParseData(string userName, string className, string key, string data)
    {
        // Both gates must hold: a login, and a first query of the save record completed in
        // ReadParseData.
        if (!IsLoggedIn || !IsOkToSave) {
            Debug.Log("Not logged in");
            return;
        }

        ParseCache cache = GetCache(DataKey(userName, className, key));

        // cache.data changes through ReadParseData and SetUserData, not through the save below. So
        // this compares with the last data read or set locally.
        if (cache.data == data) {
            Debug.Log("Requesting to save data that is identical to the cache.");
            return;
        }

        // The lock is held from here until SaveAsync's continuation runs, so only one save per
        // record is in flight. Later requests are dropped, not queued.
        if (cache.locked) {
            Debug.Log ("Not ok to save right now. This record is busy.");
            return;
        }

        cache.locked = true;

        saveObj = new ParseObject(className);

        if (saveObj != null) {
            string id = string.Empty;

            if(cache != null)
            {
                // Reusing the cached object id makes SaveAsync target the row that ReadParseData
                // found or that an earlier save created.
                id = cache.objectID;
                saveObj.ObjectId = id;
            }

            Debug.Log("Saving data to " + className + " obj: " + id);

			saveObj[key] = data;
            // ReadParseData queries on the "user" field, so this must be the same name it uses.
            saveObj["user"] = userName;
            // The continuation runs when SaveAsync ends, whether it succeeded or not. It releases
            // the record lock and keeps the id Parse assigned, so the next save updates the same
            // row.
            saveTask = saveObj.SaveAsync().ContinueWith((Task obj) => {
                cache.locked = false;
                
                if (cache != null) {
                    if (saveObj.ObjectId != null) {
                        cache.objectID = saveObj.ObjectId;
                    }
                } else {
                    SetUserData(userName, className, key, data);
                }

                Debug.Log("Done saving data.");
            });
        }
    }

    private void NotifyDataRestored(string restoreData)
    {
        // GameSaver hears only of data that differs from the last restore. dataLoaded is set
        // either way.
        if(string.IsNullOrEmpty(lastRestoredData) || lastRestoredData != restoreData)
        {
            lastRestoredData = restoreData;
            GameSaver.Instance.NotifyRestore(restoreData, GameSaver.State.UserDataOnly);
        } else {
            Debug.Log("The data recovered from the server is identical. No update needed");
        }

        dataLoaded = true;
    }

    /// <summary>
    /// Reads the parse data.
    /// </summary>
    /// <param name="userName">User name.</param>
    /// <param name="className">Class name.</param>
    /// <param name="key">Key.</param>
    /// <param name="callback">Callback.</param>
    public void ReadParseData(string userName, string className, string key, Action<string> callback = null)
    {
		// The query and the fetch run as Parse tasks. Results reach the caller's callback through
		// parseDataCallback, which Update drains on the main thread.
		if (!IsLoggedIn)
		{
			return;
		}

        Debug.Log("Request to read parse data for " + userName + " from " + className);

        // Matches every object of className whose "user" field equals userName.
        ParseQuery<ParseObject> query = ParseObject.GetQuery(className).WhereEqualTo("user", userName);
        
        query.FindAsync().ContinueWith(objQuery =>
        {
            string objID = string.Empty;              
            // On a failed query dataLoaded still becomes true, so IsDataSetLoaded reports true,
            // but IsOkToSave stays off.
            if (objQuery.IsCanceled || objQuery.IsFaulted) {
                dataLoaded = true;
                return;
            }
            
            ParseCache pc = GetCache(DataKey(userName, className, key));
            if (pc == null) {
                Debug.Log ("Data not found in cache");
            }

            // With no cached id, each result overwrites objID, so the last object the query
            // returns is the one fetched. With two rows, the second row's id is used.
            if (pc == null || string.IsNullOrEmpty(pc.objectID)) {
                foreach (ParseObject obj in objQuery.Result) {
                    Debug.Log ("Found non cached key for : " + className + "_" + key + ": " + obj.ObjectId);
                    objID = obj.ObjectId;
                    if (pc != null) {
                        pc.objectID = objID;
                    }
                }            
            } else {
                objID = pc.objectID;
            }
        
            query.GetAsync(objID).ContinueWith(t =>
            {
                if (t.IsCanceled || t.IsFaulted) {
                    dataLoaded = true;
                    return;
                }
                Debug.Log("GetAsync returned for " + objID + " data: " + t.Result.IsDataAvailable);
                ParseObject node = t.Result;
            
                if (node.IsDataAvailable) {
                    if (node.ContainsKey("user")) {
                        // Case-insensitive check that the fetched row belongs to the requested
                        // user before its data is cached.
                        if (node.Get<string>("user").ToLower() == userName.ToLower()) {
                            if (node.ContainsKey(key)) {                 
                                ParseDataLoadCallback pdl = new ParseDataLoadCallback();
                                pdl.callback = callback;
                                pdl.data = node.Get<string>(key);
                                Debug.Log ("Cache user data: " + node.ObjectId);
                                if (pc != null) {
                                    pc.data = pdl.data;
                                    pc.objectID = node.ObjectId;
                                } else {
                                    SetUserData(userName, className, key, pdl.data);
                                }
                                Debug.Log ("Setup data callback for " + node.ObjectId);
                                // The callback is not called here. It is queued under the lock and
                                // run later by Update.
                                lock (parseDataCallback) {
                                    parseDataCallback.Add (pdl);
                                }
                            } else {
                                Debug.Log ("Data did not contain expected key " + key);
                            }
                        } else {
                            Debug.Log ("Data retrieved for " + node.Get<string>("user") + " but expected " + userName);
                        }
                    } else {
                        Debug.Log ("This data doesn't contain a user name");
                    }
                }
                // Set on every path that gets here, including rows that lack the user or the key.
                dataLoaded = true;
            });
        
            // Runs as soon as the first query returns, before GetAsync has finished. It applies
            // only to the saveClass/saveKey record, compared case-insensitively.
            if (className.ToLower() == saveClass.ToLower() && key.ToLower() == saveKey.ToLower()) {
                Debug.Log ("Set IsOkToSave to true");
                IsOkToSave = true;
            }
        });
    }

    private void SaveGameCallback
    (
        string data, 
        GameSaver.State state)
    {
        // Registered with GameSaver in Start. Only user-data saves are sent, and only while logged
        // in.
        if(state != GameSaver.State.UserDataOnly || !IsLoggedIn)
        {
            return;
        }

		if (saveTask != null) {
            // While a save is running, the newest data replaces any data already waiting in
            // newData, and Update resubmits it later.
            if (!saveTask.IsCompleted) {
                Debug.Log("Postponing data");
                newData = data;
				return;
			} else {
				saveTask = null;
			}
		}
       
        // isPending keeps Update from resubmitting newData until this save's task has finished.
        isPending = true;

        Utils.Log("Saving to parse...");
        
        // The name is refreshed from the Parse session, so the save goes under whoever is signed
        // in now.
        currentUser = ParseUser.CurrentUser.Username;

        if(currentUser != null)
        {
            Utils.Log("Current User is: " + currentUser);
        } else {
            Utils.Log("Current user is null");
        }

        SaveParseData(currentUser, saveClass, saveKey, data);
    }

    void Start()
    {
		// The collections and dispatch are built before the server check, so they exist even when
		// the component is then disabled.
		parseEvents = new List<ParseEvent>();
        cache = new Dictionary<string, ParseCache>();
        parseDataCallback = new List<ParseDataLoadCallback>();

        dispatch = new StateDispatch();
        dispatch.Add(ParseState.Authenticate, CheckAuthenticate);
        dispatch.Add(ParseState.Create, CheckCreateState);

        // With "server" off, enabled = false stops Update, Instance stays null and no save
        // callback is registered.
        if(!Config.GetBool("server", true).Value)
        {
            enabled = false;
    		return;
        }
        DontDestroyOnLoad(gameObject);
        s_parse = this;

        GameSaver.Instance.RegisterSaveCallback(SaveGameCallback);
    }

	public void AddParseEvent(ParseInstance inst, ParseEvent.InstanceCallback callback)
	{
		ParseEvent pe = new ParseEvent();
		pe.callback = callback;
		pe.inst = inst;

		parseEvents.Add(pe);
	}

	public void AddParseEvent(ParseInstanceCollection inst, ParseEvent.CollectionCallback callback)
	{
		ParseEvent pe = new ParseEvent();
		pe.collectionCallback = callback;
		pe.collection = inst;
		
		parseEvents.Add(pe);
	}

    public void OnApplicationFocus(bool focus)
    {
        // On regaining focus the save record is read again. NotifyDataRestored skips GameSaver if
        // the data has not changed.
        if(!focus || !IsLoggedIn)
        {
            return;
        }

        Debug.Log ("Focus restored. Grab data");
        ReadParseData(currentUser, saveClass, saveKey, NotifyDataRestored);
    }

    void Update()
    {
        // dispatch runs only while a login or sign-up task is being polled.
        dispatch.IsEnabled = currentState != ParseState.LoggedIn && currentState != ParseState.None;
        dispatch.Dispatch(currentState);

        lock (parseDataCallback)
        {
            // Drains every queued load result this frame, in the order they were queued, while
            // holding the lock.
            while(parseDataCallback.Count > 0)
            {
                if(parseDataCallback[0].callback != null)
                {
                    parseDataCallback[0].callback(parseDataCallback[0].data);
                }

                parseDataCallback.RemoveAt(0);
            }
        }

        if (saveTask != null) {
            // Clearing saveTask and isPending here lets SaveGameCallback start a new save and lets
            // the deferred newData go out.
            if (saveTask.IsCompleted || saveTask.IsFaulted || saveTask.IsCanceled) {
                isPending = false;           
                saveTask = null;
            }
        }

        if (!string.IsNullOrEmpty (saveDataPendingNotify)) {
            GameSaver.Instance.NotifyRestore (saveDataPendingNotify, GameSaver.State.UserDataOnly);
            saveDataPendingNotify = null;
        }

        // Deferred data is resubmitted only when it is waiting and no save is pending.
        if(newData != null && !isPending)
        {
            SaveGameCallback(newData, GameSaver.State.UserDataOnly);
            newData = null;
        }

		if(parseEvents != null)
		{
			foreach(ParseEvent evt in parseEvents)
			{
				// At most one event fires per frame. The list is changed inside the foreach, so
				// the loop breaks right after each Remove.
				if(evt.inst != null && evt.inst.isDone)
				{
					evt.callback(evt.inst);
					parseEvents.Remove(evt);
					break;
				} else if(evt.collection != null && evt.collection.isDone)
				{
					evt.collectionCallback(evt.collection);
					parseEvents.Remove(evt);
					break;
				}
			}
		}
    }
}
