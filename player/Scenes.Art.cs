// The scenery, art and camera helpers of the home reef and the levels. The reef: its far background seen through a
// camera of its own, light rays ahead of the camera, kelp, an anemone, a coral, the damsels' sorted mesh, a rock pillar
// that fades while the camera is inside it, the store's background. A level: the world camera's framing, arrows at the
// crabs' ways in, the level's title, a touch-only camera control; and the spinner of the level select's loading screen.
// The art is missing: blank materials, textures and meshes.
using UnityEngine;

public static partial class Scenes
{
    /// <summary>The layer of the reef's far background, which only the background camera draws.</summary>
    const int BackgroundLayer = 31;

    /// <summary>The home reef's art around its main camera, and the store dialog's background.</summary>
    static void ReefArt(Camera main, MainMenuUI ui)
    {
        main.gameObject.AddComponent<ShaderQuality>();

        // The far background: its own square camera, drawn first, follows the main camera at half its movement.
        GameObject stars = Make("StarfieldCamera", null, typeof(Camera), typeof(LockAspect), typeof(StarfieldCamera));
        stars.camera.depth = main.depth - 1f;
        stars.camera.cullingMask = 1 << BackgroundLayer;
        GameObject starfield = Make("Starfield", null, typeof(Sprite));
        starfield.renderer.sharedMaterial = new Material(Shader.Find("Diffuse")) { name = "Starfield" };
        starfield.layer = BackgroundLayer;
        starfield.transform.position = Reef * 0.5f + new Vector3(-200f, -100f, 0f);
        starfield.transform.localScale = new Vector3(400f, 400f, 1f);
        Shown("FarRocks", null, Reef + new Vector3(-120f, 0f, 0f), typeof(Parallax));

        // Light rays ahead of the camera, a new picture every half second, pulsing faintly.
        RayAnimation rays = Shown("LightRays", null, Reef, typeof(RayAnimation), typeof(AlphaPulse)).GetComponent<RayAnimation>();
        rays.cameraObject = main.gameObject;
        rays.rays = new Texture[4];
        for (int i = 0; i < rays.rays.Length; i++)
        {
            rays.rays[i] = new Texture2D { name = "Rays" + i };
        }

        // Kelp: a forest where the graphics can show it, each stalk swaying at its own speed; a flat card elsewhere.
        GameObject forest = Make("KelpForest", null, typeof(HDObjectResolver));
        for (int i = 0; i < 3; i++)
        {
            Shown("Kelp" + i, forest, Reef + new Vector3(-15f, 0f, -10f + 10f * i), typeof(Animator), typeof(RandomAnimationStart));
        }
        Shown("KelpCard", null, Reef + new Vector3(-15f, 0f, 0f), typeof(HDObjectResolver)).GetComponent<HDObjectResolver>().HDActive = false;
        Shown("Anemone", null, Reef + new Vector3(10f, 0f, 15f), typeof(Animator), typeof(VariableAnimationSpeed));
        GameObject coral = Shown("BrainCoral", null, Reef + new Vector3(-8f, 0f, 12f));
        coral.GetComponent<MeshFilter>().sharedMesh = Quad(2f, 2f);
        coral.AddComponent<CoralSort>();
        GameObject damsel = ((FishSchool)Object.FindObjectOfType(typeof(FishSchool))).fishPrefab;
        damsel.AddComponent<MeshFilter>().sharedMesh = Quad(1f, 0.5f);
        damsel.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse")) { name = "Damsel" };
        damsel.AddComponent<FishTransSort>();

        // A rock pillar beside the camera's start: it fades while a camera is within it. The camera carries a small
        // collider on a kinematic body for that; it and the pillar's zone ignore raycasts, so clicks pass them.
        GameObject pillar = Shown("RockPillar", null, Reef + new Vector3(9f, 6f, 0f), typeof(AlphaCameraPassthrough));
        GameObject zone = Make("RockPillarZone", null, typeof(BoxCollider), typeof(AlphaCameraTrigger));
        zone.layer = main.gameObject.layer = 2;
        zone.transform.position = pillar.transform.position;
        zone.collider.isTrigger = true;
        zone.GetComponent<BoxCollider>().size = new Vector3(6f, 12f, 6f);
        zone.GetComponent<AlphaCameraTrigger>().passThroughList = new[] { pillar.GetComponent<AlphaCameraPassthrough>() };
        main.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
        main.gameObject.AddComponent<Rigidbody>().isKinematic = true;

        // The store's background: the in-app purchase picture where the build sells in-app, else the plain one.
        BackgroundMaterialChooser store = MakeDrawn("StoreBackground", ui.StoreUIPrefab, typeof(BackgroundMaterialChooser)).GetComponent<BackgroundMaterialChooser>();
        store.normalMaterial = new Material(Shader.Find("Diffuse")) { name = "StoreNormal" };
        store.IAPMaterial = new Material(Shader.Find("Diffuse")) { name = "StoreIAP" };
    }

    /// <summary>A level's art: the world camera's framing, the arrows at the ways in, the title, the touch control.</summary>
    static void LevelArt(GuiManager gui, Camera world, Vector3[] emitters)
    {
        // The world camera keeps the display style's own shape; on a portrait screen its view widens as the GUI's does.
        world.gameObject.AddComponent<ShaderQuality>();
        world.gameObject.AddComponent<CameraSnapAspect>();
        AutoScaleCameraViewport view = world.gameObject.AddComponent<AutoScaleCameraViewport>();
        view.portrait54FOV = PortraitFov(0); view.portraitHDFOV = PortraitFov(1); view.portraitSDFOV = PortraitFov(2);
        view.portrait1610FOV = PortraitFov(3); view.portrait169FOV = PortraitFov(4);

        // An arrow at each way in, pointing the crabs' way to the middle (its code sets it on the ground); they fade
        // after the first wave.
        for (int e = 0; e < emitters.Length; e++)
        {
            Vector3 way = -emitters[e];
            way.y = 0f;
            Shown("Arrow" + e, null, new Vector3(emitters[e].x, 0f, emitters[e].z) + way.normalized * 3f, typeof(ArrowFadeOut)).transform.rotation = Quaternion.LookRotation(way);
        }

        // The level's name slides in from the top at the start, stays two seconds and slides out.
        GameObject title = Make("LevelTitle", gui.gameObject, typeof(Timer), typeof(SlideInOut));
        title.transform.localPosition = new Vector3(0f, 7f, 10f);
        SlideInOut slide = title.GetComponent<SlideInOut>();
        slide.InY = 3f;
        slide.OutY = 7f;
        slide.UseDelay = true;
        MakeLabel(title, "Level" + GameState.Instance.CurrentIsland + "_" + GameState.Instance.CurrentLevel);

        // The on-screen camera stick, for touch screens only.
        Shown("CameraStick", gui.gameObject, gui.transform.position + new Vector3(-6f, -3.5f, 10f), typeof(TouchRestrict));
    }

    /// <summary>The loading screen's spinner: it turns about the GUI camera's axis (its XAxis) in real time.</summary>
    static void Spinner(GameObject screen)
    {
        SimpleRotations spin = Shown("Spinner", screen, new Vector3(4f, -1f, -0.5f), typeof(SimpleRotations)).GetComponent<SimpleRotations>();
        spin.RotationAxis = SimpleRotations.rotationaxis.XAxis;
        spin.realtimeTimer = true;
    }

    /// <summary>The field of view that fits the 16:9 width across a portrait screen of the style, as the GUI camera's view grows.</summary>
    static float PortraitFov(int style)
    {
        return 2f * (float)System.Math.Atan(System.Math.Tan(30f * Mathf.Deg2Rad) * Grow(style)) * Mathf.Rad2Deg;
    }
}
