/*
 * Animates a stack of HighScoreFriendViewer plaques whenever the island, level or play mode
 * changes. First every plaque rises to upPositionY. Then the friend list is fetched, the plaques
 * are filled and the used ones drop into a column. The up and swap flags carry this two-phase
 * state across Update calls.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class HighScoreLevelViewer : MonoBehaviour {
	

	public float spacingY = -0.74f;
	public float upPositionY = -0.12f;
	/// <summary>
	/// The -1 sentinels never match a real island, level or mode, so the first Update always starts
	/// the animation.
	/// </summary>
	public int lastIsland = -1;
	public int lastLevel = -1;
	public HighScoreFriendViewer[] plaqueList;
	public float startOffsetY = 0;
	public GameState.PlayMode lastMode = (GameState.PlayMode)(-1);

	private bool up = true;
	/// <summary>
	/// While true, a change of island, level or mode is not compared. A change made during the
	/// animation is picked up only after the drop finishes.
	/// </summary>
	private bool swap = false;
	private SortedList<string, SocialNetworking.Friend> friendList;

	// Use this for initialization
	void Start()
	{
		// Plaques start raised, stepping back in z by 2 per index (5, 7, 9, ...).
		for(int i = 0; i < plaqueList.Length; i++)
		{
			Vector3 lPos = plaqueList[i].transform.localPosition;
			lPos.z = 5.0f + (i * 2.0f);
			lPos.y = upPositionY;
			plaqueList[i].transform.localPosition = lPos;
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		
		if (!swap && lastIsland == GameState.Instance.CurrentIsland &&
		    lastLevel == GameState.Instance.CurrentLevel &&
		    lastMode == GameState.Instance.CurrentPlayMode) return;
		
		if (!swap) up = true;
		if (up)
		{
			if (!swap)
			{
				lastLevel = GameState.Instance.CurrentLevel;
				lastIsland = GameState.Instance.CurrentIsland;
				lastMode = GameState.Instance.CurrentPlayMode;
				swap = true;
			}
			bool done = true;
			for(int i = 0; i < plaqueList.Length; i++)
			{
				
				Vector3 halfwayPoint = plaqueList[i].transform.localPosition;
				halfwayPoint.z = 5.0f + (i * 2.0f);
				halfwayPoint.y = upPositionY;
				Debug.Log("Raise plaque "+i+" to "+halfwayPoint);
				Vector3 nextPoint;
				// A true result is treated as still moving, so done stays true only once every
				// plaque has arrived.
				if (Utils.AnimateToPoint(plaqueList[i].transform.localPosition, halfwayPoint, 5f, out nextPoint))
				{
					done = false;
					plaqueList[i].transform.localPosition = nextPoint;
				}
			}
			if (done)
			{
				friendList = GameDatabase.Instance.GetFriendListForLevel(GameState.Instance.CurrentIsland, GameState.Instance.CurrentLevel);
				up = false;
				Debug.Log("High score list for friends: " + friendList.Count);
				for(int i=0; i<plaqueList.Length; i++)
				{
					// Every plaque is hidden first, so plaques beyond the number of friends stay
					// hidden.
					plaqueList[i].gameObject.SetActive(false);
				}
				for (int i = 0; i < plaqueList.Length && i < friendList.Count; i++)
				{
					
					// Walks the sorted list from its last key down, so plaque 0 gets the last
					// entry and rank 1.
					int j = friendList.Count - 1 - i;
					Debug.Log("Show score for friend: " + friendList.Values[j].name + " Key: " + friendList.Keys[j]);
					plaqueList[i].SetupFriend(i+1, friendList.Values[j]);
					plaqueList[i].gameObject.SetActive(true);
				}
			}							
		}
		else 
		{
			// The drop waits while the cinematic camera is moving.
			if (CinematicCamera.Instance != null && CinematicCamera.Instance.IsCameraMoving) return;
			bool done = true;
			for(int i = 0; i < plaqueList.Length && i < friendList.Count; i++)
			{
				Vector3 targetPoint = plaqueList[i].transform.localPosition;
				targetPoint.z = 5.0f + (i * 3.0f);
				// With the defaults, plaque 0 drops to y = -0.74 and plaque 1 to -1.48. Z now
				// steps by 3 per index.
				targetPoint.y = startOffsetY + ((i+1) * spacingY);
				
				Vector3 nextPoint;
				// Animate to it
				if (Utils.AnimateToPoint(plaqueList[i].transform.localPosition, targetPoint, 5f, out nextPoint))
				{
					plaqueList[i].transform.localPosition = nextPoint;
					done = false;
				}
			}
			if (done)
			{
				// Clearing swap re-enables the change check at the top of Update.
				swap = false;
				up = true;
			}
		}
	}
}
