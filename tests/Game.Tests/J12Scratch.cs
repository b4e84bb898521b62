using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class J12Scratch
{
    [Fact]
    public void Explore()
    {
        var sw = new StringWriter();
        var old = Console.Out;
        Console.SetOut(sw);
        try
        {
            Program.Boot(Path.Combine(Path.GetTempPath(), "j12s-" + Guid.NewGuid().ToString("N")));
            Engine.RunFrames(5);
            GameState.Instance.CurrentIsland = 1;
            GameState.Instance.CurrentLevel = 1;
            Application.LoadLevel("Island1Level1");
            Engine.RunFrames(60);
            Program.Tap("BuildPad4"); Engine.RunFrames(30); Program.Tap("BuildGrouper"); Engine.RunFrames(10);
            Camera cam = MapNavigation.Instance.camera3D;
            Transform indicator = TrapIndicator.Instance.transform;
            Vector3 from = cam.WorldToScreenPoint(indicator.position);
            RaycastHit hit;
            Physics.Raycast(cam.ScreenPointToRay(from), out hit);
            sw.WriteLine("hit " + hit.collider + " at " + hit.point + " cam " + cam.transform.position + " nav " + MapNavigation.Instance.enabled);
            var f = typeof(MapNavigation).GetField("indicatorSelected", BindingFlags.NonPublic | BindingFlags.Instance);
            var ne = typeof(MapNavigation).GetField("navigationEnabled", BindingFlags.NonPublic | BindingFlags.Instance|BindingFlags.Public);
            Engine.SetMousePosition(from);
            Engine.RunFrames(1);
            Engine.SetMouseButton(0, true);
            Engine.RunFrames(1);
            sw.WriteLine("selected " + f.GetValue(MapNavigation.Instance) + " navEnabled " + ne?.GetValue(MapNavigation.Instance) + " over " + CameraWorld.ActiveWorldCamera.CursorOverObject + " ui " + CameraUI.Instance.CursorOverObject);
        }
        finally
        {
            Console.SetOut(old);
            File.WriteAllText("/tmp/j12s/trap.txt", sw.ToString());
        }
    }
}
