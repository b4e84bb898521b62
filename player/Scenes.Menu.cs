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

    static GameObject levelLoadProgress;

    /// <summary>The scene's LevelLoader: it takes one load only, so each scene has its own. Its progress prefab starts the load itself.</summary>
    static LevelLoader MakeLevelLoader()
    {
        if (levelLoadProgress == null)
        {
            levelLoadProgress = Engine.NewPrefab("LevelLoadProgress");
            levelLoadProgress.AddComponent<LoadLevelAsync>().runAutomatically = true;
        }
        LevelLoader loader = Make("LevelLoader", null, typeof(LevelLoader)).GetComponent<LevelLoader>();
        loader.LevelLoadProgressPrefab = levelLoadProgress;
        return loader;
    }

    static partial void BuildSplash()
    {
        MakeGuiCamera();

        // The persistent managers: each keeps its object with DontDestroyOnLoad.
        Make("GameState", null, typeof(GameState), typeof(UserPreferences));
        MakeLevelLoader();
        Make("PromotionCodeStore", null, typeof(PromotionCodeStore));
        Make("GameSaverParse", null, typeof(GameSaverParse));
        Make("FishVsCrabFormatter", null, typeof(FishVsCrabFormatter));
        Make("FontMapper", null, typeof(FontMapper));
        Make("NotificationManager", null, typeof(NotificationManager));
        GameObject prefabs = Make("PrefabInit", null, typeof(PrefabInit), typeof(MaterialManagement));
        prefabs.SetActive(false);
        prefabs.AddComponent<PrefabManagement>().prefabList = new GameObject[0];
        prefabs.SetActive(true);
        Make("TipManager", null, typeof(TipManager));
        Make("SelviroTutorial", null, typeof(SelviroTutorial));
        MakeDrawn("DarkScreenManager", null, typeof(DarkScreenManager));

        // The splash: its renderer's material gets the fade textures; the progress bar's root is hidden by Start.
        GameObject progress = Make("Progress", null);
        GameObject bar = MakeDrawn("ProgressBar", progress, typeof(ProgressBarMesh));
        GameObject splash = MakeDrawn("Splash", null, typeof(SelviroSplash));
        splash.GetComponent<SelviroSplash>().progressBar = bar.GetComponent<ProgressBarMesh>();
    }

    static partial void BuildSmallScreen(string name)
    {
        GameObject cam = Make("Main Camera", null, typeof(Camera));
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0f, 0f, -10f);
        MakeLevelLoader();
        if (name == "PlayMovie")
        {
            // No movie data here: the trailer's clip has no frames, so it ends at once and the scene goes on to the menu.
            PlayMovie movie = MakeDrawn("Movie", null, typeof(AudioSource), typeof(PlayMovie)).GetComponent<PlayMovie>();
            movie.texture = new MovieTexture { name = "trailer" };
            movie.clip = new AudioClip { name = "trailer" };
            movie.source = movie.audio;
            movie.length = 0f;
        }
    }
}
