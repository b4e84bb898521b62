using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Where saves go and where restores come from. LocalOnly saves are kept on this device (in
/// PlayerPrefs) and read back as CurrentData at the next start; every save is also handed to the
/// registered savers (the cloud saver takes the UserDataOnly ones). Restored data (e.g. from the
/// cloud) is passed to the registered restore callbacks (GameDatabase). Created on first use.
/// </summary>
public class GameSaver
{
    public enum State
    {
        Reset,
        UserDataOnly,
        LocalOnly,
    }

    const string c_SaveKey = "GameSaverData";

    static GameSaver s_inst = null;

    List<Action<string, State>> restoreCallbacks = new List<Action<string, State>>();
    List<Action<string, State>> saveCallbacks = new List<Action<string, State>>();
    string currentData;
    bool restored = false;

    public static GameSaver Instance
    {
        get
        {
            if (s_inst == null)
                s_inst = new GameSaver();
            return s_inst;
        }
    }

    GameSaver()
    {
        currentData = PlayerPrefs.GetString(c_SaveKey, string.Empty);
    }

    /// <summary>
    /// The local save: read at start, then the last LocalOnly save; string.Empty when none.
    /// </summary>
    public string CurrentData { get { return currentData; } }

    /// <summary>
    /// True once there is saved data to start from: a local save, or data restored since start.
    /// </summary>
    public bool IsDataAvailable { get { return restored || currentData != string.Empty; } }

    public void RegisterRestoreDataCallback(Action<string, State> callback)
    {
        restoreCallbacks.Add(callback);
    }

    public void RegisterSaveCallback(Action<string, State> callback)
    {
        saveCallbacks.Add(callback);
    }

    /// <summary>
    /// LocalOnly data becomes the local save; then every registered saver gets the data with its
    /// state and picks what it stores.
    /// </summary>
    public void SaveData(string data, State state)
    {
        if (state == State.LocalOnly)
        {
            currentData = data ?? string.Empty;
            PlayerPrefs.SetString(c_SaveKey, currentData);
        }
        foreach (Action<string, State> callback in saveCallbacks.ToArray())
            callback(data, state);
    }

    /// <summary>
    /// Passes restored data to every restore callback. A blank user save (the cloud's answer for an
    /// account that holds none yet, as right after sign-up) has nothing to restore.
    /// </summary>
    public void NotifyRestore(string data, State state)
    {
        restored = true;
        if (state == State.UserDataOnly && string.IsNullOrWhiteSpace(data))
            return;
        foreach (Action<string, State> callback in restoreCallbacks.ToArray())
            callback(data, state);
    }
}
