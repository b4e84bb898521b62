using System;
using System.Collections.Generic;

/// <summary>
/// Calls the actions added for a state each time that state is dispatched, while enabled.
/// GameSaverParse uses it to poll its pending create and authenticate requests every frame.
/// </summary>
public class StateDispatch
{
    private Dictionary<Enum, Action> actions = new Dictionary<Enum, Action>();
    private bool isEnabled = true;

    public bool IsEnabled
    {
        get { return isEnabled; }
        set { isEnabled = value; }
    }

    public void Add(Enum state, Action action)
    {
        Action current;
        actions.TryGetValue(state, out current);
        actions[state] = current + action;
    }

    public void Dispatch(Enum state)
    {
        Action action;
        if (isEnabled && actions.TryGetValue(state, out action) && action != null)
        {
            action();
        }
    }
}
