/// <summary>
/// Called by a timed event (EventList, GameState.AddEvent) with the data it was scheduled with.
/// </summary>
public delegate void EventCallback(object data);

/// <summary>
/// Called by a Waypoint when something enters it; data is the Enemy.
/// </summary>
public delegate void TriggerCallback(object data);

/// <summary>
/// Orders two list elements for List.Sort: negative when a comes first, 0 when equal, positive
/// when b comes first.
/// </summary>
public delegate int CompareCallback(List.Element a, List.Element b);

/// <summary>
/// Called when a BlockingWall's blocking state changes.
/// </summary>
public delegate void WallUpdateCallback();
