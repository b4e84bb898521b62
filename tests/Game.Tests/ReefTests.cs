using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

/// <summary>
/// The main menu and the home reef, played through the player: a start on a data folder, taps on the menu's objects
/// through their camera, presses and drags of the mouse (and of a finger, for the touch style) over the screen.
/// </summary>
public class ReefTests
{
    readonly ITestOutputHelper output;
    public ReefTests(ITestOutputHelper output) { this.output = output; }

    // ---------------------------------------------------------------- the player at the keyboard

    static string NewFolder()
    {
        return Path.Combine(Path.GetTempPath(), "reef-" + Guid.NewGuid().ToString("N"));
    }

    /// <summary>A new start of the program on the folder, as a new process, up to the main menu.</summary>
    static void Start(string folder)
    {
        // The game's static state (singletons, the reef catalogue it writes lock flags into) belongs to the process.
        Assembly game = typeof(GameDatabase).Assembly;
        foreach (Type t in game.GetTypes())
        {
            if (t.ContainsGenericParameters) continue;
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!f.IsLiteral && !f.IsInitOnly && !f.Name.Contains("<") && f.FieldType.Assembly == game && !f.FieldType.IsValueType) f.SetValue(null, null);
            }
        }
        Program.Boot(folder);
        RunUntil(() => Find<MainMenuUI>() != null, 900);
    }

    static void RunUntil(Func<bool> done, int maxFrames = 600)
    {
        for (int i = 0; i < maxFrames && !done(); i++) Engine.RunFrames(1);
        Assert.True(done(), "never got there (scene " + Application.loadedLevelName + ")");
    }

    static T Find<T>() where T : Component
    {
        return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
    }

    static GameObject Named(string name)
    {
        foreach (GameObject g in (GameObject[])UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
            if (g.name == name && g.activeInHierarchy) return g;
        return null;
    }

    static bool Open(DialogController d)
    {
        return d != null && d.current == DialogController.state.Open;
    }

    /// <summary>Waits until the named object is there and its dialog (if any) is open, then taps it as the player does.</summary>
    static void Tap(string name)
    {
        RunUntil(() => Named(name) != null && (DialogController.GetParentDialog(Named(name)) == null || Open(DialogController.GetParentDialog(Named(name)))));
        Assert.Equal(string.Empty, Program.Tap(name));
    }

    /// <summary>Closes the first visit's welcome and the profile dialog it leads to.</summary>
    static void DismissWelcome()
    {
        Tap("OK");
        Tap("Cancel");
        RunUntil(() => !DialogController.IsADialogOpen);
    }

    /// <summary>The screen point of a world point seen by the GUI camera.</summary>
    static Vector3 Screen(Vector3 uiPoint)
    {
        Vector3 p = GuiManager.Instance.camera.WorldToScreenPoint(uiPoint);
        p.z = 0f;
        return p;
    }

    /// <summary>The screen point at which the build window shows the button (the scroll area's quad, by its texture coordinate).</summary>
    static Vector3 ScreenOf(ReefBuilderPushButton button)
    {
        ScrollArea scroll = MainMenuUI.Instance.buildScroll;
        Vector3 uv = scroll.virtualWindowCamera.WorldToViewportPoint(button.collider.bounds.center);
        Bounds quad = scroll.GetComponent<MeshFilter>().sharedMesh.bounds;
        Vector3 local = new Vector3(quad.min.x + uv.x * quad.size.x, quad.min.y + uv.y * quad.size.y, 0f);
        return Screen(scroll.transform.TransformPoint(local));
    }

    /// <summary>Mouse down at one screen point, moved in steps to another, and up there, a frame each.</summary>
    static void Drag(Vector3 from, Vector3 to)
    {
        Engine.SetMousePosition(from);
        Engine.RunFrames(1);
        Engine.SetMouseButton(0, true);
        Engine.RunFrames(1);
        for (int i = 1; i <= 5; i++)
        {
            Engine.SetMousePosition(Vector3.Lerp(from, to, i / 5f));
            Engine.RunFrames(1);
        }
        Engine.SetMouseButton(0, false);
        Engine.RunFrames(1);
    }

    static Action<string> Log;

    /// <summary>The screen point where the reef camera shows the object.</summary>
    static Vector3 OnReef(GameObject g)
    {
        Vector3 p = CameraWorld.ActiveWorldCamera.camera.WorldToScreenPoint(g.collider.bounds.center);
        p.z = 0f;
        return p;
    }

    /// <summary>A finger on the screen (a touch device reports it as the mouse too).</summary>
    static void Finger(Vector3 at, TouchPhase phase, bool down)
    {
        Engine.SetMousePosition(at);
        Engine.SetMouseButton(0, down);
        Engine.SetTouches(new Touch { fingerId = 0, position = at, phase = phase, tapCount = 1 });
    }

    static void TouchTap(Vector3 at)
    {
        Finger(at, TouchPhase.Began, true);
        Engine.RunFrames(1);
        Finger(at, TouchPhase.Ended, false);
        Engine.RunFrames(1);
    }

    static void TouchDrag(Vector3 from, Vector3 to)
    {
        Finger(from, TouchPhase.Began, true);
        Engine.RunFrames(1);
        for (int i = 1; i <= 5; i++)
        {
            Finger(Vector3.Lerp(from, to, i / 5f), TouchPhase.Moved, true);
            Engine.RunFrames(1);
        }
        Finger(to, TouchPhase.Ended, false);
        Engine.RunFrames(1);
    }
    static ReefBuilderPushButton BuildButton(string prefabName)
    {
        foreach (ReefBuilderPushButton b in (ReefBuilderPushButton[])UnityEngine.Object.FindObjectsOfType(typeof(ReefBuilderPushButton)))
            if (b.PrefabName == prefabName) return b;
        return null;
    }

    /// <summary>Build mode with the build page open and every build button loaded.</summary>
    static void EnterBuildMode()
    {
        RunUntil(() => BuildButton("BlacktipReefShark") != null);
        Tap("Build");
        RunUntil(() => Open(MainMenuUI.Instance.buildDialog) && GuiManager.Instance.InteractionMode == GuiManager.UIInteractionMode.GameInteraction);
    }

    static void SwitchTab(int tab)
    {
        Tap(((MainMenuPushButton.ButtonAction)((int)MainMenuPushButton.ButtonAction.BuildTab_Decor + tab)).ToString());
    }

    /// <summary>A point on the right of the screen, away from the build page's controls, where the reef shows.</summary>
    static readonly Vector3 ReefSpot = new Vector3(900f, 420f, 0f);

    /// <summary>Drags the item's build button onto the reef at the screen point; returns the placed item, or null.</summary>
    static GameObject Place(string prefabName, Vector3 at)
    {
        ReefBuilderPushButton button = BuildButton(prefabName);
        SwitchTab(button.tab);
        Drag(ScreenOf(button), at);
        Engine.RunFrames(2);
        return ReefBuilder.Instance.CurrentSelectedObject;
    }

    [Fact]
    public void Scratch()
    {
        Log = output.WriteLine;
        Start(NewFolder());
        DismissWelcome();
        EnterBuildMode();
        foreach (RaycastHit h in Physics.RaycastAll(CameraUI.Instance.camera.ScreenPointToRay(ReefSpot))) output.WriteLine("ui hit " + h.collider.name + " " + h.point);
        Camera c = CameraWorld.ActiveWorldCamera.camera;
        output.WriteLine("cam " + c.transform.position + " fwd " + c.transform.forward + " rig " + c.transform.parent.position);
        foreach (RaycastHit h in Physics.RaycastAll(c.ScreenPointToRay(ReefSpot))) output.WriteLine("world hit " + h.collider.name + " " + h.point + " layer " + h.collider.gameObject.layer);
        float coins = Wallet.Instance.PurchasedCoins;
        GameObject barrel = Place("Barrel", ReefSpot);
        output.WriteLine("coins " + coins + " -> " + Wallet.Instance.PurchasedCoins + " placed " + barrel + " at " + (barrel != null ? barrel.transform.position.ToString() : ""));
        Engine.SetMouseButton(1, true); Engine.RunFrames(1); Engine.SetMouseButton(1, false); Engine.RunFrames(2);
        output.WriteLine("after deselect sel " + ReefBuilder.Instance.CurrentSelectedObject + " reefdb " + GameDatabase.Instance.CurrentReefDB.NumSubDB + " layer " + barrel.layer);
        UserPreferences.Instance.InputType = UserPreferences.InputStyle.RealTouch;
        Engine.RunFrames(2);
        TouchTap(OnReef(barrel));
        output.WriteLine("after touch sel " + ReefBuilder.Instance.CurrentSelectedObject + " cursor " + MainMenuUI.Instance.selectionCursor.activeSelf);
        Engine.RunFrames(60);
        Vector3 before = barrel.transform.position;
        TouchDrag(OnReef(barrel), OnReef(barrel) + new Vector3(-150f, 0f, 0f));
        Engine.RunFrames(2);
        output.WriteLine("moved " + before + " -> " + (barrel == null ? "gone" : barrel.transform.position.ToString()) + " sel " + ReefBuilder.Instance.CurrentSelectedObject);
    }
}
