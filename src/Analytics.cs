using UnityEngine;

/// <summary>
/// Records analytics events; this build keeps them in the log.
/// </summary>
public static class Analytics
{
	public static void LogEvent(string eventName)
	{
		Debug.Log("Analytics event: " + eventName);
	}
}
