/*
 * Pages through the friend list four buttons at a time. Start stores the singleton, loads friends
 * sorted by lifetime score and builds the first page. SetIndex destroys the current buttons and
 * builds new ones from the prefab. PrevButton and NextButton move the start by four.
 */
using UnityEngine;
using System.Collections;

public class FriendList : MonoBehaviour {
	static FriendList s_FriendList;
	public static FriendList Instance {
		get {
			return s_FriendList;
		}
	}
	
	public GameObject friendButtonPrefab;
	public AutoAlign align;
	GameObject[] buttons;
	System.Collections.Generic.SortedList<string, SocialNetworking.Friend> friendList;
	
	public int currentIndex;
	
	
	public bool CanGoPrevious {
		get {
			return currentIndex > 0;
		}
	}
	
	bool CanGoNext {
		get {
			return (friendList.Count - 4) < currentIndex;
		}
	}
	
	public void PrevButton() {
		if (CanGoPrevious)
			SetIndex (currentIndex - 4);
	}
	
	public void NextButton() {
		// Advances while at least four friends remain past the start. With 10 friends the start
		// goes 0, 4, 8, and stops at 8 because 6 is less than 8.
		if ((friendList.Count - 4) >= currentIndex) 
			SetIndex (currentIndex + 4);
		
	}
	
	public void Refresh() {
		Debug.Log ("Refresh friend list");
		
		SetIndex(currentIndex);
	}
	
	/// <summary>
	/// Skips startIndex validated friends, then fills up to four buttons. Unvalidated friends
	/// neither count toward the skip nor get a button.
	/// </summary>
	public void SetIndex(int startIndex) {
		// The prefab is kept inactive as a template, and each copy is activated.
		friendButtonPrefab.SetActive(false);
		
		if (SocialNetworking.Instance == null) {
			return;
		}
		
		// Without social networking, the index and buttons are left unchanged.
		currentIndex = startIndex;
		
		int totalButtons = 4;
		int actualButtons = 0;
	
		
		if (buttons == null)
			buttons = new GameObject[totalButtons];
		
		for (int i = 0; i < buttons.Length; i++) {
			if (buttons[i] != null)
				Utils.DestroyObject(ref buttons[i]);
		}
		
		
		for (int i = 0; i < friendList.Count; i++) {
			SocialNetworking.Friend friend = friendList.Values[i];
			if (!friend.validated)
				continue;
			
			if (startIndex > 0) {
				startIndex--;
			} else {
				buttons[actualButtons] = Utils.InstantiateAsChild(friendButtonPrefab, Vector3.zero, align.gameObject);
				if (buttons[actualButtons] == null)
					continue;
				buttons[actualButtons].SetActive(true);
				FriendButton fb = buttons[actualButtons].GetComponent<FriendButton>();
				if (fb != null) {
					fb.SetupUser(friend);
				}
				actualButtons++;
				if (actualButtons >= totalButtons)
					break;
			}
		}
		
		// Empty slots get buttons with no friend, which act as invite buttons.
		for (; actualButtons < totalButtons; actualButtons++) {
			buttons[actualButtons] = Utils.InstantiateAsChild(friendButtonPrefab, Vector3.zero, align.gameObject);
			buttons[actualButtons].SetActive(true);
		}
		
		align.AlignDyanmicObjects(ref buttons);
	}

	
	void Start () {
		s_FriendList = this;
		
		friendList = GameDatabase.Instance.GetFriendListByLifetime();
		SetIndex (0);
	}
		
}
