// The ambient scenery of the underwater scenes (the home reef and the levels): the sun and its beams, the environment
// manager that sets fog, light and the sea floor's caustic material by depth and visual quality, the water and sky the
// device gets, and the caustic pattern bobbing with the water. The caustic shaders and map are art this project doesn't
// have: named blanks.
using UnityEngine;

public static partial class Scenes
{
    static EnvironmentManager Scenery(Vector3 centre, GameObject floor)
    {
        GameObject sun = Make("Sun", null, typeof(Light));
        sun.light.type = LightType.Directional;
        sun.transform.rotation = Quaternion.Euler(60f, 30f, 0f);
        floor.AddComponent<MeshFilter>();
        floor.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse")) { name = "Seafloor" };

        GameObject environment = Make("Environment", null);
        environment.SetActive(false);
        EnvironmentManager manager = environment.AddComponent<EnvironmentManager>();
        manager.materialUpdateList = new[] { floor.renderer.sharedMaterial };
        manager.materialTransUpdateList = new Material[0];
        manager.causticMap = new Texture2D { name = "CausticMap" };
        // The low quality shader is left to the manager's own choice.
        manager.mediumCausticShader = manager.mediumCausticShaderStandalone = Shader.Find("Caustic/Medium");
        manager.highCausticShader = manager.highCausticShaderStandalone = Shader.Find("Caustic/High");
        manager.lowTransCausticShader = Shader.Find("Caustic/LowTransparent");
        manager.mediumTransCausticShader = Shader.Find("Caustic/MediumTransparent");
        manager.highTransCausticShader = Shader.Find("Caustic/HighTransparent");
        environment.SetActive(true);

        MakeDrawn("Sunbeam", null, typeof(Sunbeam)).transform.position = centre + new Vector3(0f, 10f, 0f);
        MakeDrawn("Caustics", null, typeof(WaterMovement), typeof(AnimateCaustic)).transform.position = centre;

        ChooseWater water = Make("Water", null, typeof(ChooseWater)).GetComponent<ChooseWater>();
        water.standaloneWater = MakeDrawn("StandaloneWater", water.gameObject);
        water.mobileWater = MakeDrawn("MobileWater", water.gameObject);
        water.standaloneSky = SkyDome("StandaloneSky", water.gameObject);
        water.mobileSky = SkyDome("MobileSky", water.gameObject);
        return manager;
    }

    /// <summary>A sky with its day and its night part, each drawn only at its time.</summary>
    static GameObject SkyDome(string name, GameObject parent)
    {
        GameObject dome = Make(name, parent);
        dome.SetActive(false);
        Sky sky = dome.AddComponent<Sky>();
        MakeDrawn("Day", dome, typeof(RenderAtDay)).GetComponent<RenderAtDay>().sky = sky;
        MakeDrawn("Night", dome, typeof(RenderAtNight)).GetComponent<RenderAtNight>().sky = sky;
        dome.SetActive(true);
        return dome;
    }

    /// <summary>The home reef's own life: the day and night cycle, and a school of damsels moving among their hotspots.</summary>
    static void ReefLife(EnvironmentManager environment)
    {
        environment.gameObject.AddComponent<ReefDayNight>();
        for (int i = 0; i < 3; i++)
        {
            FishHotspot spot = Make("DamselHotspot" + i, null, typeof(FishHotspot)).GetComponent<FishHotspot>();
            spot.type = FishHotspot.FishType.Damsel;
            spot.transform.position = Reef + new Vector3(-20f + 20f * i, 3f, 10f);
        }
        GameObject damsel = Engine.NewPrefab("Damsel");
        damsel.AddComponent<FishBehavior>();
        FishSchool school = Make("DamselSchool", null, typeof(FishSchool)).GetComponent<FishSchool>();
        school.hotSpotType = FishHotspot.FishType.Damsel;
        school.fishPrefab = damsel;
        school.transform.position = Reef;
    }
}
