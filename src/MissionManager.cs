/*
 * Keeps a registry of missions in the order they were added, plus a separate list of the missions
 * now active, behind a lazily created singleton. Missions report state changes through
 * NotifyMissionChangeState, which keeps activeList in step and raises the change event.
 * UpdateActiveMissionList tops the active list up to a target count and can restart every mission
 * when none are active. ActiveMissionState turns the active set into registry indices and back, so
 * missions must be re-added in the same order before it is assigned.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionManager
{
	static MissionManager	s_mgr = null;
    public static MissionManager Instance
    {
        get {
            if ( s_mgr == null )
            {
                s_mgr = new MissionManager();
            }
            return s_mgr;
        }
    }
	List<MissionItem>		missionList = new List<MissionItem>();
	List<MissionItem>		activeList = new List<MissionItem>();

	public string ActiveMissionState
	{
		get {
			SerializeData s = new SerializeData();
			foreach ( MissionItem item in activeList )
			{
                // Indices come from AddMission, so they are positions in missionList.
                s.SetInt(item.MissionManagerIndex);
			}
			return s.ToString();
		}
		set {
			if ( string.IsNullOrEmpty(value) )
			{
				activeList = new List<MissionItem>();
			}
			else
			{
				SerializeData s = new SerializeData(value);
				int num = s.GetNumItems();
				for ( int i=0; i<num; i++ )
				{
					int index = s.GetInt();
					// Each stored index is looked up in missionList, so the registry must hold the
					// same missions in the same order; the flag is cleared first and then set only
					// for missions not yet completed.
					missionList[index].IsActive = false;
					missionList[index].IsActive = !missionList[index].IsCompleted;
				}
			}
		}
	}

	public delegate bool MissionCallback(MissionItem item);
	public delegate void AwardMissionCallback(MissionItem item);
	public delegate void AllMissionsCompleteCallback();

	static MissionCallback em;

	event AwardMissionCallback awardEvent;
	event MissionCallback changeStateEvent;
	event AllMissionsCompleteCallback allMissionsEvent;

	public void ResetMissionList()
	{
		missionList = new List<MissionItem>();
	}

	public MissionItem AddMission ( MissionItem item )
	{
		missionList.Add(item);
		// The stored index is the mission's position, which ActiveMissionState uses to save and
		// restore the active set.
		item.MissionManagerIndex = missionList.Count - 1;
		return item;
	}

	public MissionItem FindMission ( string name )
	{
		foreach ( MissionItem item in missionList )
		{
			if ( item == null )
				continue;
			// The comparison ignores letter case, and the first match wins.
			if ( item.Title.ToLower() == name.ToLower() )
				return item;
		}
		return null;
	}

	public void ResetAllMissions()
	{
		EnumerateAllMissions( delegate(MissionItem item) {
			item.Reset();
			return true;
		});
	}

	public void EnumerateActiveMissions ( MissionCallback callback )
	{
		// Iterating a copy lets callbacks change activeList, for example through
		// NotifyMissionChangeState, without breaking the loop.
		var items = activeList.ToArray();
		foreach ( MissionItem item in items )
		{
			// A callback returning false stops the enumeration.
			if ( !callback(item) )
				break;
		}
	}

    public int GetNumActiveMissions()
    {
        return activeList.Count;
    }

	public void EnumerateAllMissions ( MissionCallback callback )
	{
		foreach ( MissionItem item in missionList )
		{
			if ( item == null )
				continue;
			if ( !callback(item) )
				break;
		}
	}

	public MissionItem GetNextMission ()
	{
		MissionItem result = null;
		EnumerateAllMissions ( delegate(MissionItem item ) {

			// Picks the first mission in added order that is neither active nor completed and is
			// allowed to activate.
			if ( !item.IsActive && !item.IsCompleted && item.IsOkToActivate )
			{
				result = item;
				return false;
			}

			return true;
		});
		return result;
	}

    public MissionItem GetMissionByIndex(int missionIndex)
    {
        MissionItem item = missionList[missionIndex];
        return item;
    }

    public MissionItem GetActiveMissionByIndex(int missionIndex)
    {
        // An index past the end returns null rather than throwing.
        if (missionIndex >= activeList.Count)
        {
            return null;
        }

        MissionItem item = activeList[missionIndex];
        return item;
    }

    public void RegisterAwardNotification(AwardMissionCallback callback)
    {
        awardEvent += callback;
    }

    public void UnregisterAwardNotification(AwardMissionCallback callback)
    {
        awardEvent -= callback;
    }
		
    public void RegisterAllMissionsNotification(AllMissionsCompleteCallback callback)
    {
        allMissionsEvent += callback;
    }

    public void UnregisterAllMissionsNotification(AllMissionsCompleteCallback callback)
    {
        allMissionsEvent -= callback;
    }

    public void RegisterChangeStateNotification(MissionCallback callback)
    {
        changeStateEvent += callback ;
    }

    public void UnregisterChangeStateNotification(MissionCallback callback)
    {
        changeStateEvent -= callback ;
    }

    public void NotifyAwardMission(MissionItem item)
    {
        if (awardEvent != null)
        {
			awardEvent ( item );
        }
    }

    public void NotifyMissionChangeState(MissionItem item)
    {
		if ( item.IsActive )
		{
			// add to active list
			foreach ( MissionItem listItem in activeList )
			{
				if ( listItem == item )
				{
					// An item that is already listed returns here, so the change event is not
					// raised again for it.
					return;
				}
			}
			activeList.Add(item);
		}
		else
		{
			// remove from list
			activeList.Remove(item);
		}

        if (changeStateEvent != null)
        {
			changeStateEvent ( item );
        }

    }

    public virtual void UpdateActiveMissionList( int totalMissions, bool autoReset)
    {

        // The count grows only as activated missions reach activeList through
        // NotifyMissionChangeState. GetNextMission skips active missions, so the loop ends at
        // totalMissions or when no eligible mission remains. Example: a target of 3 with 2 active
        // and 1 eligible adds one.
        while ( GetNumActiveMissions() < totalMissions )
        {
            MissionItem item = GetNextMission();

            if ( item == null )
                break;

            item.IsActive = true;
            item.IsOnHold = true;
        }

        // With nothing active and autoReset set, every mission is reset and the all-complete event
        // fires. The second loop then refills the list from the reset missions.
        if ( GetNumActiveMissions() == 0)
        {
			if (autoReset) {
            	Instance.ResetAllMissions();

    	        if (allMissionsEvent != null) {
             	   allMissionsEvent ( );
           		}
			}
        }

        while ( GetNumActiveMissions() < totalMissions )
        {
            MissionItem item = GetNextMission();

            if ( item == null )
                break;

            item.IsActive = true;
            item.IsOnHold = true;
        }

        DumpActiveMissions();
    }

    public void DumpActiveMissions()
    {
        // Only checks consistency: it logs an error for each mission flagged active that
        // activeList lacks, and changes nothing.
        foreach (var item in missionList)
        {
            MissionItem mi = item as MissionItem;
            if (mi.IsActive)
            {
                bool found = false;
                foreach (var am in activeList)
                {
                    if (am == item)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    Utils.LogError("Mission " + mi.Title + " is marked active but not in the active list");
                }
            }
        }
    }
}
