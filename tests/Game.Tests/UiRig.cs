using System;
using System.IO;
using System.Reflection;
using UnityEngine;

// Shared setup of the text, dialog, social and small-screen tests: a new start of the program and a GUI camera.
static class UiRig
{
    /// <summary>
    /// A new start of the program on a new data folder: the game's singletons are gone, the engine is empty, and the
    /// GUI camera with its GuiManager is in place, as every scene of the player has it.
    /// </summary>
    public static GuiManager Start()
    {
        Engine.Reset();
        Program.ForgetGameState();
        string data = Path.Combine(Path.GetTempPath(), "ui-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(data);
        Engine.SetDataPath(data);
        Engine.SetScreen(1280, 720);
        GameObject cam = Make("GUI Camera", null, typeof(Camera), typeof(GuiManager));
        cam.transform.position = new Vector3(0f, 0f, -10f);
        cam.camera.orthographic = true;
        cam.camera.orthographicSize = 5f;
        cam.camera.depth = 10f;
        return cam.GetComponent<GuiManager>();
    }


    public static GameObject Make(string name, GameObject parent, params Type[] components)
    {
        GameObject g = new GameObject(name);
        if (parent != null) g.transform.parent = parent.transform;
        foreach (Type t in components) g.AddComponent(t);
        return g;
    }

    /// <summary>An object with a renderer carrying its own material (labels and buttons set material properties).</summary>
    public static GameObject Drawn(string name, GameObject parent, params Type[] components)
    {
        GameObject g = Make(name, parent, typeof(MeshFilter), typeof(MeshRenderer));
        g.renderer.sharedMaterial = new Material(Shader.Find("Diffuse")) { name = name };
        foreach (Type t in components) g.AddComponent(t);
        return g;
    }

    /// <summary>A GUI button with a collider at a point of the UI plane.</summary>
    public static T Button<T>(string name, GameObject parent, float x, float y) where T : Component
    {
        GameObject g = Drawn(name, parent, typeof(BoxCollider), typeof(T));
        g.transform.localPosition = new Vector3(x, y, 0f);
        return g.GetComponent<T>();
    }

    /// <summary>Moves the mouse over the object (seen through the GUI camera) and runs a frame.</summary>
    public static void Point(GameObject g)
    {
        Vector3 p = g.collider != null ? g.collider.bounds.center : g.transform.position;
        Engine.SetMousePosition(GuiManager.Instance.camera.WorldToScreenPoint(p));
        Engine.RunFrames(1);
    }

    /// <summary>Presses and releases the left button over the object.</summary>
    public static void Tap(GameObject g)
    {
        Point(g);
        Engine.SetMouseButton(0, true);
        Engine.RunFrames(1);
        Engine.SetMouseButton(0, false);
        Engine.RunFrames(1);
    }

    /// <summary>Presses and releases a key over two frames.</summary>
    public static void Key(KeyCode key, bool shift = false)
    {
        if (shift) Engine.PressKey(KeyCode.LeftShift);
        Engine.PressKey(key);
        Engine.RunFrames(1);
        Engine.ReleaseKey(key);
        if (shift) Engine.ReleaseKey(KeyCode.LeftShift);
        Engine.RunFrames(1);
    }

    /// <summary>Gives the object a w by h quad mesh (renderer bounds, mesh collider).</summary>
    public static Mesh Quad(GameObject g, float w, float h)
    {
        Mesh m = new Mesh();
        m.vertices = new[] { new Vector3(-w / 2, -h / 2, 0), new Vector3(w / 2, -h / 2, 0), new Vector3(w / 2, h / 2, 0), new Vector3(-w / 2, h / 2, 0) };
        m.uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1) };
        m.triangles = new[] { 0, 1, 2, 0, 2, 3 };
        m.RecalculateBounds();
        g.GetComponent<MeshFilter>().sharedMesh = m;
        MeshCollider mc = g.GetComponent<MeshCollider>();
        if (mc != null) mc.sharedMesh = m;
        return m;
    }
}
