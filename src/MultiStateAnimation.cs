using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs a list of animation steps, each from its own start time (seconds after BeginAnimation), so
/// steps run one after another or overlap. Every Update begins the steps whose start has come,
/// moves the running ones on, and ends those whose duration has passed, in start-time order.
/// </summary>
public class MultiStateAnimation : MonoBehaviour
{
    /// <summary>
    /// Base of the steps (MSA_*): a step lasts Duration seconds (0 for a one-off action).
    /// </summary>
    public class AnimationState
    {
        public float StartTime;
        public float Duration;
        public bool IsBegun;
        public bool IsDone;

        /// <summary>
        /// Called once when the step's start time comes; the base shows its first frame, so
        /// overrides call it last.
        /// </summary>
        public virtual void BeginAnimation()
        {
            UpdateAnimation(0);
        }

        /// <summary>
        /// Shows the step at t, 0..1 of its duration.
        /// </summary>
        public virtual void UpdateAnimation(float t)
        {
        }

        /// <summary>
        /// Called once when the duration has passed, after the last UpdateAnimation(1).
        /// </summary>
        public virtual void EndAnimation()
        {
        }
    }

    /// <summary>
    /// Times the steps on real time instead of game time, so they also run while the game is
    /// paused or sped up.
    /// </summary>
    public bool IsRealtimeTimer;

    private List<AnimationState> states = new List<AnimationState>();
    private float beginTime;
    private bool isRunning;

    float Now
    {
        get { return IsRealtimeTimer ? Time.realtimeSinceStartup : Time.time; }
    }

    public void ResetAnimations()
    {
        states.Clear();
        isRunning = false;
    }

    /// <summary>
    /// Adds a step that starts at start seconds; returns the step's duration.
    /// </summary>
    public float AddAnimation(float start, AnimationState state)
    {
        state.StartTime = start;
        state.IsBegun = false;
        state.IsDone = false;
        // Kept in start-time order; steps with the same start run in the order added.
        int index = states.Count;
        while (index > 0 && states[index - 1].StartTime > start)
        {
            index--;
        }
        states.Insert(index, state);
        return state.Duration;
    }

    public void BeginAnimation()
    {
        beginTime = Now;
        isRunning = true;
    }

    void Update()
    {
        if (!isRunning)
        {
            return;
        }

        float time = Now - beginTime;
        bool allDone = true;
        // A step may reset this animation or deactivate its object (callbacks), so a copy is walked.
        foreach (AnimationState state in states.ToArray())
        {
            if (state.IsDone)
            {
                continue;
            }
            if (time < state.StartTime)
            {
                allDone = false;
                continue;
            }
            if (!state.IsBegun)
            {
                state.IsBegun = true;
                state.BeginAnimation();
            }
            float t = state.Duration > 0 ? Mathf.Clamp01((time - state.StartTime) / state.Duration) : 1;
            state.UpdateAnimation(t);
            if (t >= 1)
            {
                state.IsDone = true;
                state.EndAnimation();
            }
            else
            {
                allDone = false;
            }
        }
        if (allDone)
        {
            isRunning = false;
        }
    }
}
