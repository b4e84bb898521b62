// The main menu's and the level select's smaller parts: the store's restore button and gates, the locked bonus fish,
// the trial counter, the cloud's connecting animation, the level select's map and play style, and the flavour, config,
// screen and focus helpers.
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// The main menu's parts (added while the menu is still inactive): in the store, the restore button (it removes
    /// itself where the store can't restore) with its picture following its hover and press; the store button kept only
    /// where the store sells; under the title the full-version mark (while "unlock" is bought), the demo note and the
    /// pre-release version; the trial counter on the bar; the reef's bonus fish of the store's fish collections.
    /// </summary>
    static void MenuParts(MainMenuUI ui)
    {
        RestorePurchasesButton restore = MakeButton<RestorePurchasesButton>("Restore", ui.StoreUIPrefab, 3f, -1f, "restorepurchase");
        GuiObjUpdater look = MakeDrawn("Picture", restore.gameObject, typeof(GuiObjUpdater)).GetComponent<GuiObjUpdater>();
        look.obj = restore;
        look.normal = new Material(Shader.Find("Diffuse")) { name = "RestoreNormal" };
        look.hover = new Material(Shader.Find("Diffuse")) { name = "RestoreHover" };
        look.pressed = new Material(Shader.Find("Diffuse")) { name = "RestorePressed" };

        Transform bar = ui.currentNormalButtonBar.transform;
        bar.Find("Store").gameObject.AddComponent<ObjectRequiresStore>().usesCaps = new[] { Store.StoreCapabilities.IAP, Store.StoreCapabilities.Promotions };
        MakeDrawn("TrialCounter", bar.gameObject, typeof(TrialCounter)).transform.localPosition = new Vector3(-6f, -3.4f, 0f);
        GameObject title = ui.currentTitleObject.gameObject;
        TitleNote("FullVersion", title, "alreadypurchased", -0.5f).AddComponent<RequiresPurchase>().productID = "unlock";
        TitleNote("Demo", title, "unlocktocontinue", -1f).AddComponent<DemoOnly>();
        TitleNote("Version", title, "version", -1.5f).AddComponent<PreReleaseOnly>();

        // Gates: the log-in is gone where the config turns social off (as the friends button's own check), and the exit
        // is for desktop screens only.
        bar.Find("SocialLogIn").gameObject.AddComponent<RequiresConfig>().ConfigKey = "DisableSocial";
        bar.Find("Exit").gameObject.AddComponent<ScreenRequire>().requireMobileScreen = false;

        // The build page hands the controller's focus to its first tab (or the done button) while open.
        DialogControllerConsoleCursor cursor = ui.buildDialog.gameObject.AddComponent<DialogControllerConsoleCursor>();
        cursor.firstSelection = ui.buildDialog.transform.Find(MainMenuPushButton.ButtonAction.BuildTab_Decor.ToString()).gameObject;
        cursor.altSelection = ui.buildDialog.transform.Find("ExitBuild").gameObject;

        // The cloud dialog's profile name field lies on a box reaching out to its left: a click on the box gives the
        // field the keys.
        GameObject cloud = title.transform.Find("Cloud").GetComponent<ParseLoginButton>().dialog;
        GameObject box = MakeDrawn("CloudProfileNameBox", cloud, typeof(BoxCollider));
        box.transform.localPosition = new Vector3(-2.5f, 3f, -0.4f);
        box.GetComponent<BoxCollider>().size = new Vector3(9f, 0.8f, 0.2f);
        box.layer = Layers.UI;
        box.AddComponent<GuiTextBackgroundObject>().text = cloud.transform.Find("CloudProfileName").GetComponent<GuiTextEntry>();

        // The achievements list's scroll bar: a press along it scrolls the list.
        GameObject achievements = bar.Find("Achievements").GetComponent<OpenAchievementsButton>().dialog;
        ScrollThumbArea thumb = MakeSlider<ScrollThumbArea>("AchievementThumb", achievements, 4.5f, 0.5f);
        thumb.GetComponent<MeshFilter>().sharedMesh = Quad(0.6f, 4f);
        thumb.GetComponent<MeshCollider>().sharedMesh = thumb.GetComponent<MeshFilter>().sharedMesh;
        thumb.horizontal = false;
        thumb.scrollArea = achievements.GetComponentInChildren<ScrollArea>();
        thumb.sliderButton = MakeDrawn("Thumb", thumb.gameObject);
        thumb.buttonMinRange = new Vector3(0f, -2f, -0.1f);
        thumb.buttonMaxRange = new Vector3(0f, 2f, -0.1f);

        // The fish of the store's fish collections swim on the reef while their collection is owned.
        Database fish = ReefItemData.DB.GetSubDB("F");
        for (int i = 0, n = 0; i < fish.NumSubDB; i++)
        {
            Database item = fish.GetSubDB(i);
            if (item.HasString("fishtrap"))
            {
                GameObject trapped = Shown(item.GetStringValue("prefabName", string.Empty), null, Reef + new Vector3(-10f + 4f * n++, 4f, 10f), typeof(FishTrapFish));
                trapped.GetComponent<FishTrapFish>().purchasekey = item.GetStringValue("fishtrap", string.Empty);
            }
        }
    }

    /// <summary>A line of text under the title.</summary>
    static GameObject TitleNote(string name, GameObject title, string textID, float y)
    {
        LocalizeText note = MakeLabel(title, textID);
        note.name = name;
        note.transform.localPosition = new Vector3(0f, y, 0f);
        return note.gameObject;
    }

    /// <summary>What the cloud buttons show while they wait for the server: a looping progress bar.</summary>
    static GameObject ConnectingPrefab()
    {
        GameObject connecting = Engine.NewPrefab("Connecting");
        MakeLabel(connecting, "pleasewait");
        connecting.AddComponent<ConnectServerAnimation>().progressBar = MakeDrawn("Progress", connecting, typeof(ProgressBarMesh)).GetComponent<ProgressBarMesh>();
        return connecting;
    }

    /// <summary>
    /// The level select's map of the selected level's island (a blank picture per island of the level database) and the
    /// current play mode's name, icon and description above the mode buttons.
    /// </summary>
    static void LevelChoiceParts(LocalizeText modeDescription)
    {
        Database levels = GameState.Instance.LevelDB;
        System.Collections.Generic.List<Material> maps = new System.Collections.Generic.List<Material>();
        for (int i = 1; levels.GetSubDB("island" + i, false) != null; i++)
        {
            maps.Add(new Material(Shader.Find("Diffuse")) { name = "Map" + i });
        }
        Shown("Map", null, new Vector3(-5f, 2.5f, 0f), typeof(MapSelection)).GetComponent<MapSelection>().mapImages = maps.ToArray();

        PlayStyleSelection style = Make("PlayStyle", null, typeof(PlayStyleSelection)).GetComponent<PlayStyleSelection>();
        style.text = Label("PlayStyleName", style.gameObject, new Vector3(0f, -0.6f, 0f), null);
        style.playModeIcon = Shown("PlayStyleIcon", style.gameObject, new Vector3(-2f, -0.6f, 0f));
        style.description = modeDescription;
        style.standardIcon = new Material(Shader.Find("Diffuse")) { name = "ClearSailing" };
        style.roughIcon = new Material(Shader.Find("Diffuse")) { name = "RoughSeas" };
        style.davyIcon = new Material(Shader.Find("Diffuse")) { name = "DavyJones" };
        style.secureIcon = new Material(Shader.Find("Diffuse")) { name = "SecureBooty" };
        style.deepIcon = new Material(Shader.Find("Diffuse")) { name = "IntoTheDeep" };
        style.greenSeasIcon = new Material(Shader.Find("Diffuse")) { name = "GreenSeas" };
        style.stormIcon = new Material(Shader.Find("Diffuse")) { name = "ComingStorm" };
    }
}
