// The start: plays the Unity player's part. Boots the engine stand-in, creates the first scene and runs frames,
// reading typed commands from standard input.
using System;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        string data = Path.Combine(Directory.GetCurrentDirectory(), "data");
        for (int i = 0; i < args.Length - 1; i++)
        {
            if (args[i] == "--data")
            {
                data = args[i + 1];
            }
        }
        Boot(data);
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Console.Write(Execute(line));
        }
        Application.Quit();
        return 0;
    }

    /// <summary>Starts the engine with the data folder and loads the first scene.</summary>
    public static void Boot(string dataFolder)
    {
        Directory.CreateDirectory(dataFolder);
        Engine.Reset();
        ForgetGameState();
        Engine.SetDataPath(dataFolder);
        Engine.SetScreen(1280, 720);
        Billing.Register();
        SocialStandIn.Register();
        Scenes.Install();
        Application.LoadLevel(Scenes.First);
        Engine.RunFrames(1);
    }

    /// <summary>
    /// A new start of the program within one process (the tests start it many times): the game's static state
    /// (singletons, caches, the premium flag) from an earlier start is dropped, as a new process would have it.
    /// </summary>
    public static void ForgetGameState()
    {
        Assembly game = typeof(GameState).Assembly;
        foreach (Type t in game.GetTypes())
        {
            if (t.ContainsGenericParameters) continue;
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.IsLiteral || f.IsInitOnly || f.Name.Contains("<")) continue;
                if (f.FieldType.Assembly == game && !f.FieldType.IsValueType) f.SetValue(null, null);
                else if (f.FieldType.IsPrimitive) f.SetValue(null, Activator.CreateInstance(f.FieldType));
            }
        }
    }

    /// <summary>Carries out one typed command and returns what it prints.</summary>
    public static string Execute(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return string.Empty;
        }
        string arg = words.Length > 1 ? words[1] : string.Empty;
        switch (words[0])
        {
            case "frames":
                Engine.RunFrames(int.Parse(arg));
                return string.Empty;
            case "tap":
                return Tap(arg);
            case "key":
                KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), arg, true);
                Engine.PressKey(key);
                Engine.RunFrames(1);
                Engine.ReleaseKey(key);
                Engine.RunFrames(1);
                return string.Empty;
            case "text":
                foreach (char c in arg)
                {
                    KeyCode k = CharKey(c);
                    bool shift = char.IsUpper(c);
                    if (shift) Engine.PressKey(KeyCode.LeftShift);
                    Engine.PressKey(k);
                    Engine.TypeText(c.ToString());
                    Engine.RunFrames(1);
                    Engine.ReleaseKey(k);
                    if (shift) Engine.ReleaseKey(KeyCode.LeftShift);
                    Engine.RunFrames(1);
                }
                return string.Empty;
            case "dump":
                return Dump();
            case "quit":
                Application.Quit();
                return string.Empty;
            default:
                return "unknown command: " + words[0] + "\n";
        }
    }

    static KeyCode CharKey(char c)
    {
        if (char.IsLetter(c)) return (KeyCode)Enum.Parse(typeof(KeyCode), char.ToUpperInvariant(c).ToString());
        if (char.IsDigit(c)) return (KeyCode)Enum.Parse(typeof(KeyCode), "Alpha" + c);
        if (c == ' ') return KeyCode.Space;
        if (c == '-') return KeyCode.Minus;
        if (c == '.') return KeyCode.Period;
        return KeyCode.None;
    }

    /// <summary>Presses and releases the mouse at the named object's screen point, seen through the camera that draws its layer.</summary>
    public static string Tap(string name)
    {
        GameObject target = Find(name);
        if (target == null)
        {
            return "no active object named " + name + "\n";
        }
        Vector3 point = target.collider != null ? target.collider.bounds.center : target.transform.position;
        Camera cam = CameraFor(target, point);
        if (cam == null)
        {
            return "no camera sees " + name + "\n";
        }
        Engine.SetMousePosition(cam.WorldToScreenPoint(point));
        Engine.RunFrames(1);
        Engine.SetMouseButton(0, true);
        Engine.RunFrames(1);
        Engine.SetMouseButton(0, false);
        Engine.RunFrames(1);
        return string.Empty;
    }

    static GameObject Find(string name)
    {
        foreach (GameObject g in (GameObject[])UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
        {
            if (g.name == name && g.activeInHierarchy)
            {
                return g;
            }
        }
        return null;
    }

    // GUI objects and world objects can share layer 0, so the camera must also have the point in its view.
    static Camera CameraFor(GameObject target, Vector3 point)
    {
        Camera best = null;
        foreach (Camera c in Camera.allCameras)
        {
            Vector3 v = c.WorldToViewportPoint(point);
            bool inView = v.z > 0f && v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f;
            if (inView && (c.cullingMask & (1 << target.layer)) != 0 && (best == null || c.depth > best.depth))
            {
                best = c;
            }
        }
        return best;
    }

    /// <summary>Lists the active objects, indented by depth, with the texts they show.</summary>
    public static string Dump()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("scene ").Append(Application.loadedLevelName).Append('\n');
        foreach (GameObject g in (GameObject[])UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
        {
            if (g.transform.parent == null && g.activeInHierarchy)
            {
                DumpTree(sb, g.transform, 0);
            }
        }
        return sb.ToString();
    }

    static void DumpTree(StringBuilder sb, Transform t, int depth)
    {
        if (!t.gameObject.activeInHierarchy)
        {
            return;
        }
        sb.Append(' ', depth * 2).Append(t.name);
        CCText text = t.GetComponent<CCText>();
        if (text != null && !string.IsNullOrEmpty(text.Text))
        {
            sb.Append(" \"").Append(text.Text.Replace("\n", "\\n")).Append('"');
        }
        sb.Append('\n');
        foreach (Transform child in t)
        {
            DumpTree(sb, child, depth + 1);
        }
    }
}
