using System;
using System.IO;
using UnityEngine;
using Xunit;

// Cameras: the level's map camera and the home reef's build camera, moved by keys, mouse, drag and touch within the
// map bounds, in the player's scenes.
public class CameraTests
{
    /// <summary>
    /// The folder name carries a new GUID on each call, so no two boots share one.
    /// </summary>
    static void Boot()
    {
        Program.Boot(Path.Combine(Path.GetTempPath(), "camera-" + Guid.NewGuid().ToString("N")));
    }

    /// <summary>
    /// One extra frame after the release lets the game see the key go up before the caller's next
    /// step.
    /// </summary>
    static void Hold(KeyCode key, int frames)
    {
        Engine.PressKey(key);
        Engine.RunFrames(frames);
        Engine.ReleaseKey(key);
        Engine.RunFrames(1);
    }

    [Fact]
    public void LevelMapPansZoomsAndTurnsWithinItsBounds()
    {
        Boot();
        Engine.RunFrames(5);
        Application.LoadLevel("Island1Level1");
        Engine.RunFrames(60);
        Transform pivot = InputHandler.Instance.transform;
        Bounds bounds = MapBounds.Instance.GetBounds;
        // The pivot starts at the centre of the bounds, compared to 3 decimal places.
        Assert.Equal(bounds.center.x, pivot.position.x, 3);

        Hold(KeyCode.D, 10);
        Vector3 moved = pivot.position;
        Assert.True((moved - bounds.center).magnitude > 1f, "pivot at " + moved);
        // 600 frames is far more than needed to reach the edge, so this checks clamping; y is
        // replaced by the centre's y so that only x and z are tested against the bounds.
        Hold(KeyCode.D, 600);
        Assert.True(bounds.Contains(new Vector3(pivot.position.x, bounds.center.y, pivot.position.z)), "pivot at " + pivot.position);

        float zoom = MapNavigation.Instance.zoomLevel;
        // Execute sends a key as a command: Minus must raise zoomLevel, and Q must turn the saved
        // rotation to 45 degrees.
        Program.Execute("key Minus");
        Assert.True(MapNavigation.Instance.zoomLevel > zoom);
        Program.Execute("key Q");
        Assert.Equal(45f, MapNavigation.Instance.SaveRotation);
    }

    static Transform StartBuilding()
    {
        Boot();
        // Waits at most 3000 frames for the main menu, leaving the loop as soon as it is loaded.
        for (int i = 0; i < 3000 && Application.loadedLevelName != "MainMenu"; i++)
        {
            Engine.RunFrames(1);
        }
        Engine.RunFrames(60);
        // An empty string from Tap is what these tests take as a tap that went through; 30 frames
        // follow each tap before the next one.
        Assert.Equal(string.Empty, Program.Tap("OK"));
        Engine.RunFrames(30);
        Assert.Equal(string.Empty, Program.Tap("Cancel"));
        Engine.RunFrames(30);
        // Scene details the build screen needs: the build page leaves the reef to the camera, which looks at the rig.
        GameObject.Find("BuildDialog").GetComponent<DialogController>().isModal = false;
        Transform rig = GameObject.Find("CameraRig").transform;
        MapNavigation.Instance.lookAtPoint = rig;
        Assert.Equal(string.Empty, Program.Tap("Build"));
        Engine.RunFrames(30);
        Assert.True(BuildScreenInputHandler.Instance.BuildMode);
        return rig;
    }

    [Fact]
    public void ReefCameraPansByKeysAndDragWithinBoundsAndSavesItsPlace()
    {
        Transform rig = StartBuilding();
        Vector3 start = rig.position;
        Hold(KeyCode.D, 10);
        Assert.True((rig.position - start).magnitude > 1f, "rig at " + rig.position);

        Vector3 before = rig.position;
        Engine.SetMousePosition(new Vector3(600, 300, 0));
        Engine.RunFrames(1);
        Engine.SetMouseButton(0, true);
        Engine.RunFrames(1);
        Engine.SetMousePosition(new Vector3(800, 300, 0));
        Engine.RunFrames(1);
        Assert.True(BuildScreenInputHandler.Instance.IsDragging);
        Engine.SetMouseButton(0, false);
        Engine.RunFrames(1);
        Assert.False(BuildScreenInputHandler.Instance.IsDragging);
        Assert.True((rig.position - before).magnitude > 1f, "rig at " + rig.position);
        // The drag glides on and the camera's place is saved where it comes to rest.
        Engine.RunFrames(120);
        // After 120 more frames the glide has stopped, and the rig's position must equal the
        // stored MainCameraPosition, decoded from its serialized string.
        Assert.Equal(rig.position, GameDatabase.Instance.CurrentReefDB.GetSerializableString("MainCameraPosition").GetVector3());

        Program.Execute("key Q");
        Assert.Equal(45f, GameDatabase.Instance.CurrentReefDB.GetFloatValue("MainCameraRotation"));
        Hold(KeyCode.D, 600);
        Bounds bounds = MapBounds.Instance.GetBounds;
        // With the view turned 45 degrees, holding D pushes along a diagonal, so the rig must end
        // clamped on both x and z, checked by magnitude against the bounds' max corner.
        Assert.Equal(bounds.max.x, Mathf.Abs(rig.position.x), 3);
        Assert.Equal(bounds.max.z, Mathf.Abs(rig.position.z), 3);
    }

    [Fact]
    public void ReefCameraTouchDragEndsTheDrag()
    {
        Transform rig = StartBuilding();
        // The real-touch override makes the handler read the Touch list below instead of the
        // mouse.
        UserPreferences.Instance.inputStyleOverride = UserPreferences.InputStyle.RealTouch;
        Engine.RunFrames(1);
        Vector3 before = rig.position;
        Engine.SetTouches(new Touch { position = new Vector2(600, 300), phase = TouchPhase.Began });
        Engine.RunFrames(1);
        Engine.SetTouches(new Touch { position = new Vector2(800, 300), phase = TouchPhase.Moved });
        Engine.RunFrames(1);
        Assert.True(BuildScreenInputHandler.Instance.IsDragging);
        // Ending at the same position as the last move adds no motion; the drag must end on this
        // frame.
        Engine.SetTouches(new Touch { position = new Vector2(800, 300), phase = TouchPhase.Ended });
        Engine.RunFrames(1);
        Assert.True((rig.position - before).magnitude > 1f, "rig at " + rig.position);
        Assert.False(BuildScreenInputHandler.Instance.IsDragging);
    }
}
