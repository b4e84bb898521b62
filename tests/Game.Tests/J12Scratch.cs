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
            sw.WriteLine("XX carrier " + carrier.transform.position + " egg " + egg.transform.position);
            carrier.DealDamage(1000);
            var fb = egg.GetComponent<FishBehavior>();
            BindingFlags bf = BindingFlags.NonPublic|BindingFlags.Instance|BindingFlags.Public;
            for (int k = 0; k < 4; k++) {
                var arr = (InterpVector3Array)typeof(FishBehavior).GetField("array", bf).GetValue(fb);
                sw.WriteLine("XX k" + k + " pos " + egg.transform.position + " state " + fb.state + " swimTo " + typeof(FishBehavior).GetField("swimTo", bf).GetValue(fb) + " arr " + (arr == null ? "null" : string.Join(";", arr.Array)) + " ret " + typeof(Egg).GetField("returnToPatch", bf).GetValue(egg) + " start " + typeof(Egg).GetField("startingPosition", bf).GetValue(egg));
                Engine.RunFrames(1);
            }
            Vector3 a = egg.transform.position;
            Vector3 target = (Vector3)typeof(Egg).GetField("startingPosition", BindingFlags.NonPublic|BindingFlags.Instance).GetValue(egg);
            Vector3 nxt = Utils.AnimateToPoint(a, target, 16f);
            egg.transform.position = nxt;
            sw.WriteLine("XX set " + a + " want " + nxt + " got " + egg.transform.position + " local " + egg.transform.localPosition + " parent " + egg.transform.parent + " ret " + typeof(Egg).GetField("returnToPatch", BindingFlags.NonPublic|BindingFlags.Instance).GetValue(egg) + " picked " + typeof(Egg).GetField("pickedUp", BindingFlags.NonPublic|BindingFlags.Instance).GetValue(egg));
            a = egg.transform.position;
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
