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
            UnityEngine.Random.seed = 1;
            Engine.RunFrames(5);
            GameState.Instance.CurrentIsland = 1;
            GameState.Instance.CurrentLevel = 1;
            Application.LoadLevel("Island1Level1");
            Engine.RunFrames(60);
            Program.Tap("BuildPad4"); Engine.RunFrames(30); Program.Tap("BuildGrouper"); Engine.RunFrames(10);
            GameState.Instance.GameSpeed = 3f;
            Enemy carrier = null;
            for (int i = 0; i < 3000 && carrier == null; i++)
            {
                Engine.RunFrames(1);
                carrier = Array.Find((Enemy[])UnityEngine.Object.FindObjectsOfType(typeof(Enemy)), e => e.eggs != null && e.eggs.Count > 0 && e.state == Enemy.enemyState.Moving);
            }
            Egg egg = carrier.eggs[0].GetComponent<Egg>();
            carrier.DealDamage(1000);
            Engine.RunFrames(10);
            Vector3 a = egg.transform.position;
            typeof(Egg).GetMethod("Update", BindingFlags.NonPublic|BindingFlags.Instance).Invoke(egg, null);
            sw.WriteLine("XX manual " + a + " -> " + egg.transform.position + " dt " + Time.deltaTime + " go " + egg.gameObject.name + " comps " + string.Join(",", Array.ConvertAll(egg.GetComponents<Component>(), c => c.GetType().Name)));
            foreach (Egg e2 in egg.GetComponents<Egg>()) sw.WriteLine("XX egg comp " + e2.GetInstanceID());
        }
        finally
        {
            Console.SetOut(old);
            File.WriteAllText("/tmp/j12s/egg2.txt", sw.ToString());
        }
    }
}
