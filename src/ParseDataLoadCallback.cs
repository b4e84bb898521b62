using System;

/// <summary>
/// Data read from the cloud on a worker thread, queued with the callback that GameSaverParse
/// calls with it on the main thread.
/// </summary>
public class ParseDataLoadCallback
{
    public Action<string> callback;
    public string data;
}
