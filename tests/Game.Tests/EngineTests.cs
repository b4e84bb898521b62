/*
 * Checks the engine runtime the game's scripts depend on: message order, frame-driven game time,
 * coroutine waits, deferred destruction and GUI mouse picking. Each test first calls Engine.Reset
 * so objects and time from earlier tests don't carry over, then advances time only through
 * Engine.RunFrames.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The engine stand-in's runtime as the game's scripts rely on it.
public class EngineTests
{
    /// <summary>
    /// Logs each engine message by name, so a test can assert the exact order of calls.
    /// </summary>
    class Recorder : MonoBehaviour
    {
        public List<string> calls = new List<string>();
        void Awake() { calls.Add("Awake"); }
        void OnEnable() { calls.Add("OnEnable"); }
        void Start() { calls.Add("Start"); }
        void Update() { calls.Add("Update"); }
        public IEnumerator Wait(float seconds)
        {
            yield return new WaitForSeconds(seconds);
            // Stamps the resume with game time to one decimal, so a test can check when the wait
            // ended.
            calls.Add("Resumed@" + Time.time.ToString("0.0"));
        }
    }

    [Fact]
    public void MessagesComeInUnityOrderAndTheGameTimerTicks()
    {
        Engine.Reset();
        GameObject g = new GameObject("timer");
        Recorder r = g.AddComponent<Recorder>();
        Timer timer = g.AddComponent<Timer>();
        // Awake and OnEnable run inside AddComponent itself, before any frame; Start and Update
        // wait for RunFrames.
        Assert.Equal(new[] { "Awake", "OnEnable" }, r.calls);
        Engine.RunFrames(3);
        Assert.Equal(new[] { "Awake", "OnEnable", "Start", "Update", "Update", "Update" }, r.calls);
        // Three frames should add exactly three frame steps to the timer's standard time, to four
        // decimals.
        Assert.Equal(3 * Engine.FrameStep, timer.StandardTime(), 4);
    }

    [Fact]
    public void CoroutineResumesAfterItsGameTime()
    {
        Engine.Reset();
        Recorder r = new GameObject("r").AddComponent<Recorder>();
        Engine.RunFrames(1);
        // The coroutine starts after one frame, so the one-second wait is counted from that
        // frame's game time.
        r.StartCoroutine(r.Wait(1f));
        Engine.RunFrames(20);
        // Twenty frames must fall short of one second and thirty-five must pass it, with the
        // resume stamped between 1.0 and 1.9.
        Assert.DoesNotContain(r.calls, c => c.StartsWith("Resumed"));
        Engine.RunFrames(15);
        Assert.Contains(r.calls, c => c.StartsWith("Resumed@1."));
    }

    [Fact]
    public void DestroyedObjectIsGoneAtTheEndOfTheFrame()
    {
        Engine.Reset();
        GameObject g = new GameObject("doomed");
        Object.Destroy(g);
        // Destroy is deferred: until the frame ends, the object still converts to true.
        Assert.True(g);
        Engine.RunFrames(1);
        Assert.False(g);
        Assert.Null(GameObject.Find("doomed"));
    }

    [Fact]
    public void GuiManagerPicksTheButtonUnderTheMouse()
    {
        Engine.Reset();
        GameObject camObj = new GameObject("gui camera");
        Camera cam = camObj.AddComponent<Camera>();
        cam.orthographic = true;
        cam.orthographicSize = 10;
        camObj.transform.position = new Vector3(0, 0, -10);
        GuiManager gui = camObj.AddComponent<GuiManager>();

        GameObject left = new GameObject("left");
        left.AddComponent<BoxCollider>();
        left.transform.position = new Vector3(-5, 0, 0);
        GameObject right = new GameObject("right");
        right.AddComponent<BoxCollider>();
        right.transform.position = new Vector3(5, 0, 0);
        left.layer = right.layer = Layers.UI;
        Engine.RunFrames(1);

        // The GUI camera looks down z from -10, so each box's centre projects to its own screen
        // point.
        Engine.SetMousePosition(cam.WorldToScreenPoint(right.transform.position));
        Assert.Equal(right, gui.MouseOverObject);
        Engine.SetMousePosition(cam.WorldToScreenPoint(new Vector3(0, 8, 0)));
        // The point (0, 8, 0) lies between and above the unit boxes at x = ±5, over no collider.
        Assert.Null(gui.MouseOverObject);
    }
}
