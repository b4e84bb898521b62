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
        Scenes.ListenForRestLogIn();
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
            case "drag":
                return Drag(arg);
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
            case "focus":
                Engine.SetFocus(arg == "on");
                return string.Empty;
            case "dump":
                return arg.Length == 0 ? Dump() : Detail(arg);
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
        Vector3 at;
        string error = ScreenPoint(name, out at);
        if (error != null)
        {
            return error;
        }
        Click(at);
        return string.Empty;
    }

    /// <summary>A press and release of the left button at a screen point, a frame each.</summary>
    public static void Click(Vector3 at)
    {
        Engine.SetMousePosition(at);
        Engine.RunFrames(1);
        Engine.SetMouseButton(0, true);
        Engine.RunFrames(1);
        Engine.SetMouseButton(0, false);
        Engine.RunFrames(1);
    }

    /// <summary>Presses the mouse at FROM's screen point, moves it to TO's in five frames and releases it there (names
    /// with spaces in quotes).</summary>
    public static string Drag(string arg)
    {
        // A name with spaces is given in quotes.
        System.Text.RegularExpressions.MatchCollection words = System.Text.RegularExpressions.Regex.Matches(arg, "\"([^\"]*)\"|(\\S+)");
        string[] names = new string[words.Count];
        for (int i = 0; i < names.Length; i++)
        {
            names[i] = words[i].Groups[1].Success ? words[i].Groups[1].Value : words[i].Groups[2].Value;
        }
        if (names.Length != 2)
        {
            return "usage: drag FROM TO\n";
        }
        Vector3 from, to = Vector3.zero;
        string error = ScreenPoint(names[0], out from) ?? ScreenPoint(names[1], out to);
        if (error != null)
        {
            return error;
        }
        Drag(from, to);
        return string.Empty;
    }

    /// <summary>Mouse down at one screen point, moved in five steps to another, and up there, a frame each.</summary>
    public static void Drag(Vector3 from, Vector3 to)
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

    /// <summary>
    /// The screen point at which the named object shows: seen through the camera that draws its layer, or, for the
    /// contents of a scroll area's virtual window (the build buttons), at the matching point of the scroll area's quad.
    /// Returns an error line, or null.
    /// </summary>
    static string ScreenPoint(string name, out Vector3 screen)
    {
        screen = Vector3.zero;
        GameObject target = Find(name);
        if (target == null)
        {
            return "no active object named " + name + "\n";
        }
        Vector3 point = target.collider != null ? target.collider.bounds.center : target.transform.position;
        foreach (ScrollArea area in (ScrollArea[])UnityEngine.Object.FindObjectsOfType(typeof(ScrollArea)))
        {
            Camera window = area.virtualWindow ? area.virtualWindowCamera : null;
            if (window == null || (window.cullingMask & (1 << target.layer)) == 0 || !InView(window, point))
            {
                continue;
            }
            Vector3 uv = window.WorldToViewportPoint(point);
            Bounds quad = area.GetComponent<MeshFilter>().sharedMesh.bounds;
            point = area.transform.TransformPoint(new Vector3(quad.min.x + uv.x * quad.size.x, quad.min.y + uv.y * quad.size.y, 0f));
            target = area.gameObject;
            break;
        }
        Camera cam = CameraFor(target, point);
        if (cam == null)
        {
            return "no camera sees " + name + "\n";
        }
        screen = cam.WorldToScreenPoint(point);
        screen.z = 0f;
        return null;
    }

    /// <summary>The active object with the name, or else the one showing the name as its text (a button's label); a
    /// label stands for the object with a collider that holds it.</summary>
    static GameObject Find(string name)
    {
        GameObject shown = null;
        foreach (GameObject g in (GameObject[])UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
        {
            if (!g.activeInHierarchy)
            {
                continue;
            }
            if (g.name == name)
            {
                return g;
            }
            CCText text = g.GetComponent<CCText>();
            if (shown == null && text != null && text.Text == name)
            {
                shown = g;
            }
        }
        Transform t = shown != null ? shown.transform : null;
        while (t != null && t.collider == null)
        {
            t = t.parent;
        }
        return t != null ? t.gameObject : shown;
    }

    static bool InView(Camera c, Vector3 point)
    {
        Vector3 v = c.WorldToViewportPoint(point);
        return v.z > 0f && v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f;
    }

    // The UI and the placed reef items share the UI layer (12), so the camera must also have the point in its view;
    // cameras drawing into a texture are not on the screen. GuiManager's own hit test looks through the GUI camera,
    // then its aux camera (the world camera in use): those come first, then the others from the top one down.
    static Camera CameraFor(GameObject target, Vector3 point)
    {
        System.Collections.Generic.List<Camera> cameras = new System.Collections.Generic.List<Camera>(Camera.allCameras);
        cameras.Reverse();
        if (GuiManager.Instance != null)
        {
            cameras.Insert(0, GuiManager.Instance.auxCamera);
            cameras.Insert(0, GuiManager.Instance.camera);
        }
        foreach (Camera c in cameras)
        {
            if (c != null && c.enabled && c.gameObject.activeInHierarchy && c.targetTexture == null && InView(c, point) && (c.cullingMask & (1 << target.layer)) != 0)
            {
                return c;
            }
        }
        return null;
    }

    /// <summary>Lists the active objects, indented by depth, with the texts they show (and their fonts) and the sounds they play.</summary>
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

    /// <summary>
    /// What the list leaves out of one active object: its place, turn and size; its renderer (shown or hidden, material,
    /// texture, alpha); its camera (aspect, field of view, viewport); its animator's speed; its mesh.
    /// </summary>
    static string Detail(string name)
    {
        GameObject g = Find(name);
        if (g == null)
        {
            return "no active object named " + name + "\n";
        }
        StringBuilder sb = new StringBuilder();
        sb.Append(g.name).Append(" at ").Append(g.transform.position).Append(" turned ").Append(g.transform.eulerAngles).Append(" scale ").Append(g.transform.localScale).Append('\n');
        Material m = g.renderer != null ? g.renderer.sharedMaterial : null;
        if (m != null)
        {
            sb.Append("  renderer ").Append(g.renderer.enabled ? "shown" : "hidden").Append(", material ").Append(m.name).Append(", texture ").Append(m.mainTexture != null ? m.mainTexture.name : "none").Append(", alpha ").Append(m.color.a.ToString("0.000")).Append('\n');
        }
        if (g.camera != null)
        {
            sb.Append("  camera aspect ").Append(g.camera.aspect.ToString("0.000")).Append(", field of view ").Append(g.camera.fieldOfView.ToString("0.0")).Append(", viewport ").Append(g.camera.rect).Append('\n');
        }
        Animator animator = g.GetComponentInChildren<Animator>();
        if (animator != null)
        {
            sb.Append("  animator speed ").Append(animator.speed.ToString("0.000")).Append('\n');
        }
        MeshFilter filter = g.GetComponent<MeshFilter>();
        if (filter != null && filter.sharedMesh != null)
        {
            sb.Append("  mesh ").Append(filter.sharedMesh.vertexCount).Append(" vertices, size ").Append(filter.sharedMesh.bounds.size).Append('\n');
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
            if (text.Font != null) sb.Append(" (").Append(text.Font.name).Append(')');
        }
        foreach (AudioSource source in t.GetComponents<AudioSource>())
        {
            foreach ((AudioClip clip, float volume) in Engine.SoundsPlaying(source))
            {
                sb.Append(" [").Append(clip.name).Append(' ').Append(volume.ToString("0.00")).Append(']');
            }
        }
        sb.Append('\n');
        foreach (Transform child in t)
        {
            DumpTree(sb, child, depth + 1);
        }
    }
}
