using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class J12Scratch
{
    [Theory]
    [InlineData("BuildPad1:BuildOctopus,BuildPad2:BuildOctopus", 2f, 1)]
    [InlineData("BuildPad1:BuildOctopus,BuildPad2:BuildOctopus", 2f, 2)]
    [InlineData("BuildPad1:BuildOctopus,BuildPad2:BuildOctopus", 2f, 3)]
    [InlineData("BuildPad1:BuildOctopus,BuildPad2:BuildOctopus", 3f, 1)]
    [InlineData("BuildPad1:BuildOctopus,BuildPad2:BuildOctopus", 3f, 2)]
    [InlineData("BuildPad1:BuildOctopus,BuildPad2:BuildOctopus", 3f, 3)]
    public void Explore(string builds, float speed, int seed)
    {
        var sw = new StringWriter();
        var old = Console.Out;
        Console.SetOut(sw);
        string result = "";
        try
        {
            Program.Boot(Path.Combine(Path.GetTempPath(), "j12s-" + Guid.NewGuid().ToString("N")));
            UnityEngine.Random.seed = seed;
            Engine.RunFrames(5);
            GameState.Instance.CurrentIsland = 1;
            GameState.Instance.CurrentLevel = 1;
            Application.LoadLevel("Island1Level1");
            Engine.RunFrames(60);
            foreach (string b in builds.Split(','))
            {
                string[] pb = b.Split(':');
                result += Program.Tap(pb[0]); Engine.RunFrames(30); result += Program.Tap(pb[1]); Engine.RunFrames(10);
            }
            GameState.Instance.GameSpeed = speed;
            int i = 0;
            for (; i < 6000 && !LevelState.Instance.IsGameDone; i++) Engine.RunFrames(1);
            foreach (Enemy e in (Enemy[])UnityEngine.Object.FindObjectsOfType(typeof(Enemy)))
                result += e.name + " " + e.state + " hp " + e.curHealth + " parent " + e.transform.parent + " attacker " + e.Attacker + "\n";
            foreach (Tower t in (Tower[])UnityEngine.Object.FindObjectsOfType(typeof(Tower)))
            {
                result += t.name + " cur " + t.currentEnemy;
                foreach (var f in t.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance))
                    if (f.FieldType.IsEnum || f.FieldType == typeof(bool)) result += " " + f.Name + "=" + f.GetValue(t);
                result += "\n";
            }
            result += builds + " x" + speed + " seed " + seed + ": " + LevelState.Instance.state + " " + LevelState.Instance.winState + " eggs " + LevelState.Instance.RemainingEggs + " frames " + i + " T " + LevelState.Instance.GameTime;
        }
        finally
        {
            Console.SetOut(old);
            File.AppendAllText("/tmp/j12s/results.txt", result + "\n");
        }
    }
}
