/*
 * Acts as a provider-neutral hub for social features through a lazily created singleton. Requests
 * such as Login, Logout, posting and friend lookups only raise events that platform code
 * subscribes to. The Notify methods let that code report results back to listeners. Friends are
 * kept by user ID in a dictionary created on the first AddFriend, separate from the player entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class SocialNetworking {
	public enum ServiceProvider {
		Twitter,
		Facebook,
		GameCenter,
		GooglePlay,
	};
	public enum Capabilities {
		InviteFriend,
		PostAchievement,
		PostLeaderboard,
		PostLifetimeScore,
		GetFriendList,
		IsLoggedIn,
		Facebook,
		Twitter,
		FacebookLoggedIn,
		GameCenterLoggedIn,
		GooglePlayLoggedIn,
	}

	public class Friend {
		public Texture image;
		public string name;
		public int lifetimeScore;
		public string userID;
		public bool validated;
		public bool? male;

		public Database DB;

		System.Action getDataCallback;

		public bool HasFriendExtraInfo
		{
			// Extra data counts as present once an image has been set.
			get { return image != null; }
		}


		public void GetExtraData(System.Action callback = null)
		{
			// Delegates to the singleton with this friend's user ID.
			SocialNetworking.Instance.GetFriendExtraData (userID, callback);
		}
	}

	public delegate void ValidateFriendFriendCallback(Friend friend);

	/// <summary>
	/// Every subscriber receives the same result variable in turn, so a later handler sees an
	/// earlier handler's answer and can overwrite it.
	/// </summary>
	public delegate void CapsCallback ( Capabilities caps, ref bool result );
	public delegate void GetExtraCallback ( string userID, System.Action callback );
	public event CapsCallback capabilitiesCallback;
	public event System.Action loginCallback;
	public event System.Action logoutCallback;
	public event System.Action NotifyFriendsListCallback;
	public event System.Action getFriendsListCallback;
	public event GetExtraCallback getExtraDataCallback;
	public delegate bool EnumFriendsCallback ( Friend friend );
	public delegate void PostCallback ( string title, string desc, string imageURL, string appURL );
	public event PostCallback postAchievementCallback;
	public event System.Action inviteFriends;
	public delegate void PostScore(int score);
	public event PostScore postScoreCallback;

	public event System.Action<ServiceProvider>	NotifyLoginCallback;
	public event System.Action<ServiceProvider>	NotifyLogoutCallback;
	public event System.Action	NotifyUserDataAvailableCallback;
	public event ValidateFriendFriendCallback	NotifyFriendValidatedCallback;

	Dictionary<string,Friend>	friendList;
	Friend						player;
	static SocialNetworking		s_Mgr;

	public static SocialNetworking Instance
	{
		get {
			if ( s_Mgr == null )
			{
				s_Mgr = new SocialNetworking();
			}
			return s_Mgr;
		}
	}

	public SocialNetworking()
	{
		// The player entry exists from construction, so Player is never null.
		player = new Friend();
	}

	public bool CanSupportFeature ( Capabilities caps )
	{
		// With no subscriber the feature counts as unsupported.
		bool result = false;
		if ( capabilitiesCallback != null )
		{
			capabilitiesCallback ( caps, ref result );
		}
		return result;
	}

	public bool IsLoggedIn
	{
		get {
			// Login state is queried as a capability, so it is false unless a handler sets it.
			return CanSupportFeature ( Capabilities.IsLoggedIn );
		}
	}

	public void Login ()
	{
		if ( loginCallback != null )
		{
			loginCallback ();
		}
	}

	public void Logout ()
	{
		if ( logoutCallback != null )
		{
			logoutCallback ();
		}
	}

	public void PostAchievement ( string title, string description, string imageURL, string appURL)
	{
		if ( postAchievementCallback != null )
		{
			postAchievementCallback(title, description, imageURL, appURL);
		}
	}

	public void RequestFriendList ()
	{
		if ( getFriendsListCallback != null )
			getFriendsListCallback ();
	}

	// Notify
	public void NotifyUserDataAvailable ()
	{
		if ( NotifyUserDataAvailableCallback != null )
			NotifyUserDataAvailableCallback();
	}

	public void NotifyFriendValidated ( Friend f )
	{
		if ( NotifyFriendValidatedCallback != null ) 	
			NotifyFriendValidatedCallback (f);
	}

	public void NotifyLoggedIn(ServiceProvider provider)
	{
		if ( NotifyLoginCallback != null ) 	
			NotifyLoginCallback (provider);
	}

	public void NotifyLoginFailure(ServiceProvider provider)
	{

	}

	public void NotifyLoginRequested(ServiceProvider provider)
	{
	}

	public void NotifyLoggedOut(ServiceProvider provider)
	{
		if ( NotifyLogoutCallback != null ) 	
			NotifyLogoutCallback (provider);
	}

	public void NotifyFriendsReceived ()
	{
		if ( NotifyFriendsListCallback != null )
			NotifyFriendsListCallback();
	}

	public void AddFriend ( string userID, Friend friend )
	{
		if ( friendList == null )
		{
			friendList = new Dictionary<string,Friend> ();
		}
		// The ID is written onto the object even when the entry already exists; for a duplicate ID
		// the first friend is kept and this one is ignored.
		friend.userID = userID;
		// A null userID makes the dictionary throw, which the empty catch absorbs, so the friend
		// is not added.
		try {
			if ( friendList.ContainsKey(userID) )
				return;
			friendList.Add ( userID, friend );
		} catch {
		}
	}

	public void GetFriendExtraData ( string userID, System.Action callback = null )
	{
		// Before any friend is added the request is dropped and the callback is never called.
		if ( friendList == null )
			return;
		if ( getExtraDataCallback != null )
		{
			getExtraDataCallback ( userID, callback );
		}
	}

	public Friend FindFriend ( string userID )
	{
		if ( friendList == null )
			return null;
		Friend friend;
		if ( friendList.TryGetValue(userID, out friend) ) {
			return friend;
		}
		return null;
	}

	public int GetNumFriends ()
	{
		if ( friendList == null )
			return 0;
		return friendList.Count;
	}

	public void EnumerateFriends ( EnumFriendsCallback callback, bool includeSelf = false )
	{
		if ( friendList == null )
			return;

		foreach ( var pair in friendList) {
			// A callback returning false stops the friend loop but not the player call below.
			if ( !callback(pair.Value) )
				break;
		}
		// The player is not in friendList and is visited last. Its return value is ignored, and it
		// is skipped entirely when no friends exist.
		if ( includeSelf )
			callback (Player);
	}

	public Friend	Player
	{
		get { return player; }
	}

	public void InviteFriends()
	{
		if ( inviteFriends != null )
		{
			inviteFriends ();
		}
	}

	public void PostLifetimeScore ( int score )
	{
		if ( postScoreCallback != null )
			postScoreCallback(score);
	}

}
