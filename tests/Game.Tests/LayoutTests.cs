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
        // The menu on a 4:3 screen: the title and the button bar shrink to its width (3/4 of the 16:9 layout's) and keep
        // to the top and bottom edges; its buttons still take taps.
        Program.Boot(PlayerSession.NewDataFolder());
        Engine.SetScreen(1024, 768);
        PlayerSession.RunUntil(() => MainMenuUI.Instance != null, 900);
        PlayerSession.WaitForMenu();
        Transform title = MainMenuUI.Instance.currentTitleObject.transform, bar = MainMenuUI.Instance.currentNormalButtonBar.transform;
        Camera gui = GuiManager.Instance.camera;
        Assert.Equal(ScreenManager.DisplayStyle.Landscape43, ScreenManager.GetDisplayStyle);
        Assert.Equal(5f - 1.5f * 0.75f, title.localPosition.y, 4);
        Assert.Equal(-5f + 5f * 0.75f, bar.localPosition.y, 4);
        Assert.Equal(0.75f, bar.localScale.x, 4);
        Assert.Equal(0.75f, title.localScale.y, 4);
        Assert.Equal(5f, gui.orthographicSize);
        PlayerSession.DismissWelcome();
        PlayerSession.OpenOptions();
        // A camera's aspect is fixed by the display's orientation and class.
        GameObject view = UiRig.Make("View", null, typeof(Camera), typeof(CameraAspect));
        Engine.RunFrames(1);
        Assert.Equal(1.3f, view.camera.aspect);

        // Turned to portrait: the GUI camera's view grows until the 16:9 width fits across it, the pieces keep their size
        // and, in the menu built for it, the edges of that view.
        Engine.SetScreen(720, 1280);
        Engine.RunFrames(2);
        float grow = 16f / 9f * 16f / 9f;
        Assert.Equal(5f * grow, gui.orthographicSize, 4);
        Assert.Equal(Vector3.one, bar.localScale);
        Assert.Equal(1.5f, view.camera.aspect);
        Application.LoadLevel(Application.loadedLevelName);
        PlayerSession.RunUntil(() => MainMenuUI.Instance.currentTitleObject.transform != title);
        PlayerSession.WaitForMenu();
        Assert.Equal(5f * grow - 1.5f, MainMenuUI.Instance.currentTitleObject.transform.localPosition.y, 4);
        Assert.Equal(5f - 5f * grow, MainMenuUI.Instance.currentNormalButtonBar.transform.localPosition.y, 4);
    }

    [Fact]
    public void RowsAndBoxesGiveEachItemItsMinimumSizeAndCountEveryRow()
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

        // As a box two items wide, centred on its object: the second row, with one item, counts too.
        row.align = AutoAlign.Alignment.BoxDown;
        row.numItemsWide = 2;
        row.AlignDyanmicObjects(ref items);
        Engine.RunFrames(1);
        Assert.Equal(row.transform.position.y, (items[0].transform.position.y + 0.5f + items[2].transform.position.y - 0.5f) / 2f, 3);
    }

    [Fact]
    public void ReefSceneryRunsTheDayNightCycleGoesOnAfterBuildingAndQualitySetsTheShader()
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            Program.Boot(Path.Combine(Path.GetTempPath(), "layout-" + Guid.NewGuid().ToString("N")));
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
