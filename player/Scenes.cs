// The player's scene hook: Application.LoadLevel(name) asks here for the root objects of that scene. No Unity scene
// files exist; each scene is the game's own components that its code looks up or dereferences, created bare.
using UnityEngine;

public static partial class Scenes
{
    public const string First = "Splash";

    public static void Install()
    {
        Engine.SceneHook = Build;
    }

    static void Build(string name)
    {
        switch (name)
        {
            case First:
                BuildSplash();
                break;
            case "SelectLevel":
                BuildSelectLevel();
                break;
            case "BuyWall":
            case "DemoWall":
            case "PlayMovie":
                BuildSmallScreen(name);
                break;
            default:
                if (name == Config.GetString("MenuLevel", "MainMenu").Value)
                {
                    BuildMainMenu();
                }
                else
                {
                    BuildLevel(name);
                }
                break;
        }
    }

    static partial void BuildSplash();
    static partial void BuildMainMenu();
    static partial void BuildSmallScreen(string name);
    static partial void BuildSelectLevel();
    static partial void BuildLevel(string name);

    /// <summary>A new object with the given components, under the parent if one is given.</summary>
    public static GameObject Make(string name, GameObject parent, params System.Type[] components)
    {
        GameObject g = new GameObject(name);
        if (parent != null)
        {
            g.transform.parent = parent.transform;
        }
        foreach (System.Type t in components)
        {
            g.AddComponent(t);
        }
        return g;
    }
}
