// The splash, main menu and small screens: the game's own components that their code looks up or dereferences, bare.
using UnityEngine;

public static partial class Scenes
{
    /// <summary>An object with a renderer carrying its own blank material, for code that sets material properties.</summary>
    static GameObject MakeDrawn(string name, GameObject parent, params System.Type[] components)
    {
        GameObject g = Make(name, parent, typeof(MeshFilter), typeof(MeshRenderer));
        g.renderer.sharedMaterial = new Material(Shader.Find("Diffuse")) { name = name };
        foreach (System.Type t in components)
        {
            g.AddComponent(t);
        }
        return g;
    }

    /// <summary>The GUI camera: orthographic, looking along +z at the UI plane z = 0, above the scene's other cameras.</summary>
    static GuiManager MakeGuiCamera()
    {
        GameObject cam = Make("GUI Camera", null, typeof(Camera), typeof(GuiManager));
        cam.transform.position = new Vector3(0f, 0f, -10f);
        cam.camera.orthographic = true;
        cam.camera.orthographicSize = 5f;
        cam.camera.depth = 10f;
        return cam.GetComponent<GuiManager>();
    }

    static partial void BuildSplash()
    {
        MakeGuiCamera();

        // The persistent managers: each keeps its object with DontDestroyOnLoad.
        Make("GameState", null, typeof(GameState), typeof(UserPreferences), typeof(LevelLoader));
        Make("PromotionCodeStore", null, typeof(PromotionCodeStore));
        Make("GameSaverParse", null, typeof(GameSaverParse));
        Make("FishVsCrabFormatter", null, typeof(FishVsCrabFormatter));
        Make("FontMapper", null, typeof(FontMapper));
        Make("NotificationManager", null, typeof(NotificationManager));
        Make("PrefabInit", null, typeof(PrefabInit), typeof(PrefabManagement), typeof(MaterialManagement));
        Make("TipManager", null, typeof(TipManager));
        Make("SelviroTutorial", null, typeof(SelviroTutorial));
        MakeDrawn("DarkScreenManager", null, typeof(DarkScreenManager));

        // The splash: its renderer's material gets the fade textures; the progress bar's root is hidden by Start.
        GameObject progress = Make("Progress", null);
        GameObject bar = MakeDrawn("ProgressBar", progress, typeof(ProgressBarMesh));
        GameObject splash = MakeDrawn("Splash", null, typeof(SelviroSplash));
        splash.GetComponent<SelviroSplash>().progressBar = bar.GetComponent<ProgressBarMesh>();
    }
}
