using System;
using System.IO;
using UnityEngine;
using Xunit;

// Layout and scenery: GUI placement for the screen size, rows of items, and the reef's ambient components.
public class LayoutTests
{
    [Fact]
    public void GuiIsPlacedScaledAndFramedForTheScreenSize()
    {
        UiRig.Start();
        Engine.SetScreen(1024, 768);
        UiRig.Make("GameState", null, typeof(GameState), typeof(UserPreferences));
        GameObject panel = new GameObject("Panel");
        panel.SetActive(false);
        AutoPosition place = panel.AddComponent<AutoPosition>();
        place.landscapeHD = new Vector3(1f, 0f, 0f);
        place.landscape169 = new Vector3(2f, 0f, 0f);
        place.portrait169 = new Vector3(0f, 3f, 0f);
        AutoScalar scale = panel.AddComponent<AutoScalar>();
        scale.landscape169 = new Vector3(1.5f, 1f, 1f);
        scale.portrait169 = new Vector3(0.5f, 0.5f, 1f);
        panel.SetActive(true);
        GameObject view = new GameObject("HudCamera");
        view.SetActive(false);
        view.AddComponent<Camera>().orthographic = true;
        view.camera.orthographicSize = 10f;
        view.AddComponent<AutoOrthoSize>().portrait169 = 2f;
        view.AddComponent<CameraAspect>();
        view.SetActive(true);
        Engine.RunFrames(2);
        Assert.Equal(new Vector3(1f, 0f, 0f), panel.transform.position);
        Assert.Equal(Vector3.one, panel.transform.localScale);
        Assert.Equal(10f, view.camera.orthographicSize);
        Assert.Equal(1.3f, view.camera.aspect);

        Engine.SetScreen(1280, 720);
        Engine.RunFrames(2);
        Assert.Equal(ScreenManager.DisplayStyle.Landscape169, ScreenManager.GetDisplayStyle);
        Assert.Equal(new Vector3(2f, 0f, 0f), panel.transform.position);
        Assert.Equal(new Vector3(1.5f, 1f, 1f), panel.transform.localScale);

        Engine.SetScreen(720, 1280);
        Engine.RunFrames(2);
        Assert.Equal(new Vector3(0f, 3f, 0f), panel.transform.position);
        Assert.Equal(new Vector3(0.5f, 0.5f, 1f), panel.transform.localScale);
        Assert.Equal(20f, view.camera.orthographicSize);
        Assert.Equal(1.5f, view.camera.aspect);
    }

    [Fact]
    public void RowGivesEachItemAtLeastItsMinimumWidth()
    {
        UiRig.Start();
        AutoAlign row = UiRig.Make("Row", null, typeof(AutoAlign)).GetComponent<AutoAlign>();
        row.minWidth = 2f;
        row.minHeight = 1f;
        row.spaceX = 0.5f;
        GameObject[] items = new GameObject[3];
        for (int i = 0; i < items.Length; i++)
        {
            items[i] = UiRig.Drawn("Item" + i, row.gameObject);
        }
        row.AlignDyanmicObjects(ref items);
        Engine.RunFrames(1);
        Assert.Equal(2.5f, items[1].transform.position.x - items[0].transform.position.x, 3);
        Assert.Equal(2.5f, items[2].transform.position.x - items[1].transform.position.x, 3);
    }

    [Fact]
    public void ReefSceneryRunsTheDayNightCycleGoesOnAfterBuildingAndQualitySetsTheShader()
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            Program.Boot(Path.Combine(Path.GetTempPath(), "j15env-" + Guid.NewGuid().ToString("N")));
            for (int i = 0; i < 3000 && Application.loadedLevelName != "MainMenu"; i++)
            {
                Engine.RunFrames(1);
            }
            Engine.RunFrames(60);
            Program.Tap("OK");
            Engine.RunFrames(30);
            Program.Tap("Cancel");
            Engine.RunFrames(30);

            // The reef's ambient objects, as the home reef scene holds them: the device's water, the bobbing caustics.
            EnvironmentManager environment = EnvironmentManager.Instance;
            ChooseWater water = GameObject.Find("Water").GetComponent<ChooseWater>();
            Assert.True(water.standaloneWater);
            Assert.False(water.mobileWater);
            Assert.InRange(GameObject.Find("Caustics").transform.position.y, 0f, 0.4f);

            // A fish hatched in the full school joins another school with room.
            FishSchool full = GameObject.Find("DamselSchool").GetComponent<FishSchool>();
            FishSchool other = UiRig.Make("OtherSchool", null, typeof(FishSchool)).GetComponent<FishSchool>();
            other.hotSpotType = FishHotspot.FishType.Damsel;
            other.fishPrefab = full.fishPrefab;
            Engine.RunFrames(1);
            full.maxFishInSchool = full.fishList.Count;
            FishBehavior hatched = full.CreateFish(full.fishPrefab);
            Assert.Contains(hatched, other.fishList);
            Assert.Single(full.fishList);

            // Building speeds the cycle back to day; afterwards it goes on.
            Program.Tap("Build");
            Engine.RunFrames(300);
            Assert.Equal(45f, environment.sceneDepth, 3);
            Program.Tap("ExitBuild");
            Engine.RunFrames(300);
            Assert.False(BuildScreenInputHandler.Instance.BuildMode);
            Assert.True(environment.sceneDepth > 50f, "depth " + environment.sceneDepth);

            // The options' visual quality at its lowest gives the sea floor the low caustic shader.
            Program.Tap("Options");
            Engine.RunFrames(30);
            Program.Drag("Visuals DisplayTab");
            Engine.RunFrames(2);
            Assert.Equal(EnvironmentManager.CausticQuality.Low, environment.caustics);
            Assert.NotNull(GameObject.Find("ReefFloor").renderer.sharedMaterial.shader);
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.DoesNotContain("Exception", log.ToString());
    }
}
