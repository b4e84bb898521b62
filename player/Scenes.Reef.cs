// The home reef's own parts that its code reads (the selected fish's info with its name and feed dialogs, the fish name
// labels, the build page's refresh, the points of interest and hideouts), the menu's social bar, current player and
// options' social tab, and the parts of the other scenes that the code of these components puts there: GameState's
// purchase dialogs (splash), the islands' ambience (level select) and a level's collectibles' progress view.
using UnityEngine;

public static partial class Scenes
{
    /// <summary>The persistent GameState's dialogs on a purchase's success, failure and cancel: each shows the item and the error (StoreItemInfo).</summary>
    static void PurchaseDialogs(GameState game)
    {
        game.storePurchaseSuccess = StoreItemDialog("PurchaseSuccess", string.Empty);
        game.storePurchaseFail = StoreItemDialog("PurchaseFailed", "purchasefailed");
        game.storePurchaseCancel = StoreItemDialog("PurchaseCancelled", "purchasecancelled");
    }

    static GameObject StoreItemDialog(string name, string titleID)
    {
        GameObject dialog = NewDialog(name, titleID);
        StoreItemInfo info = dialog.AddComponent<StoreItemInfo>();
        info.image = MakeDrawn("Icon", dialog);
        info.title = MakeLabel(dialog, string.Empty);
        info.description = MakeLabel(dialog, string.Empty);
        info.errorNotice = MakeLabel(dialog, "%error%");
        info.price = MakeDrawn("Price", dialog, typeof(CCText)).GetComponent<CCText>();
        MakeButton<CloseDialogButton>(name + "Close", dialog, 0f, -1.5f, "ok");
        return dialog;
    }

    /// <summary>
    /// The home reef's parts that the menu's code reads: the fish name labels the reef builder makes, the selected
    /// object's info with the Name and Feed buttons (ignored while the reef is dragged), the light that follows the
    /// selection, the build page's refresh on opening, the points of interest the camera visits, the hideouts, the
    /// social bar, the current player's name and the title's logo.
    /// </summary>
    static void ReefParts(MainMenuUI ui, ReefBuilder builder)
    {
        GameObject tracker = Part("FishNameTracker", typeof(MeshFilter), typeof(MeshRenderer), typeof(CCText), typeof(FishNameTracker));
        tracker.renderer.sharedMaterial = new Material(Shader.Find("Diffuse")) { name = "FishName" };
        tracker.GetComponent<FishNameTracker>().text = tracker.GetComponent<CCText>();
        builder.fishNameTrackerPrefab = tracker;

        // The selected object's info above its rotate and sell buttons; it keeps its proportions on narrower screens.
        GameObject info = Make("SelectedFishInfo", ui.gameObject);
        info.transform.localPosition = new Vector3(5f, 2f, 0f);
        info.SetActive(false);
        SelectedFishInfo fish = info.AddComponent<SelectedFishInfo>();
        fish.frame = MakeDrawn("Frame", info, typeof(RecalculateNormals));
        fish.frame.GetComponent<MeshFilter>().sharedMesh = Quad(4f, 3f);
        fish.fishName = MakeDrawn("FishName", info, typeof(CCText));
        fish.fishName.transform.localPosition = new Vector3(0f, 1f, -0.1f);
        fish.DOB = MakeDrawn("Born", info, typeof(CCText));
        fish.DOB.transform.localPosition = new Vector3(0f, 0.4f, -0.1f);
        fish.fishType = MakeLabel(info, string.Empty).gameObject;
        fish.coralType = MakeLabel(info, string.Empty).gameObject;
        fish.fishType.name = "FishType";
        fish.coralType.name = "CoralType";
        OpenDialogReefBuilder naming = MakeButton<OpenDialogReefBuilder>("Name", info, -1f, -1f, string.Empty);
        naming.dialog = NameFishDialog();
        naming.create = true;
        fish.editFishButton = naming.gameObject;
        OpenDialogReefBuilder feeding = MakeButton<OpenDialogReefBuilder>("Feed", info, 1f, -1f, string.Empty);
        feeding.dialog = FeedFishDialog();
        feeding.create = true;
        fish.feedFishButton = feeding.gameObject;
        UniformScalar scale = info.AddComponent<UniformScalar>();
        scale.landscape54 = StyleWidths[0] / StyleWidths[4];
        scale.landscapeHD = StyleWidths[1] / StyleWidths[4];
        scale.landscapeSD = StyleWidths[2] / StyleWidths[4];
        scale.landscape1610 = StyleWidths[3] / StyleWidths[4];
        info.SetActive(true);

        GameObject spot = Make("SelectionLight", null, typeof(Light), typeof(FollowSelectedObject));
        spot.light.type = LightType.Spot;
        spot.transform.position = Reef + new Vector3(0f, 30f, 0f);

        ui.buildDialog.gameObject.AddComponent<ReefBuildUpdateList>();
        foreach (FishHotspot hotspot in (FishHotspot[])Object.FindObjectsOfType(typeof(FishHotspot)))
        {
            hotspot.gameObject.AddComponent<PointOfInterest>();
        }
        Hideouts();

        GameObject title = ui.currentTitleObject.gameObject;
        SocialBar(title);
        LocalizeText player = MakeLabel(title, "%currentplayer%");
        player.name = "CurrentPlayer";
        player.transform.localPosition = new Vector3(5f, -1.5f, 0f);
        player.gameObject.AddComponent<UpdateProfile>();
        HDMaterialResolver logo = MakeDrawn("Logo", title, typeof(HDMaterialResolver)).GetComponent<HDMaterialResolver>();
        logo.transform.localPosition = new Vector3(0f, 0.8f, 0.1f);
        logo.mobileMaterial = new Material(Shader.Find("Diffuse")) { name = "Logo" };
        logo.mobileHDMaterial = new Material(Shader.Find("Diffuse")) { name = "LogoHD" };
        logo.standaloneMaterial = new Material(Shader.Find("Diffuse")) { name = "LogoStandalone" };
    }

    /// <summary>The name dialog: the fish's picture and a field holding its name; OK (or Return) names it.</summary>
    static GameObject NameFishDialog()
    {
        GameObject dialog = NewDialog("NameFishDialog", string.Empty);
        dialog.AddComponent<DarkScreenObject>();
        NameFishButton ok = MakeButton<NameFishButton>("NameFish", dialog, -1.5f, -1f, "ok");
        ok.image = MakeDrawn("Picture", dialog);
        ok.text = MakeField("FishNameEntry", dialog, 0f, 0.5f);
        ok.text.enterAutoPush = ok;
        MakeButton<CloseDialogButton>("NameFishCancel", dialog, 1.5f, -1f, "cancel");
        return dialog;
    }

    /// <summary>The feed dialog: the fish's picture; OK feeds it.</summary>
    static GameObject FeedFishDialog()
    {
        GameObject dialog = NewDialog("FeedFishDialog", string.Empty);
        dialog.AddComponent<DarkScreenObject>();
        FeedFishButton ok = MakeButton<FeedFishButton>("FeedFish", dialog, -1.5f, -1f, "ok");
        ok.image = MakeDrawn("Picture", dialog);
        MakeButton<CloseDialogButton>("FeedFishCancel", dialog, 1.5f, -1f, "cancel");
        return dialog;
    }

    /// <summary>
    /// The places the reef's crabs, shrimp and lobsters walk to (ReefInvertBehavior), inside reef items: a crab hideout in
    /// the barrel and a lobster hideout in the vase (each a way in and a spot inside), crabs' and lobsters' hangouts at
    /// two corals. Added once to the reef items' blank prefabs.
    /// </summary>
    static void Hideouts()
    {
        GameObject barrel = (GameObject)Resources.Load("prefabs/Barrel", typeof(GameObject));
        if (barrel.GetComponentInChildren<CrabHideout>() != null)
        {
            return;
        }
        Make("HideoutEntry", barrel, typeof(CrabHideout)).GetComponent<CrabHideout>().IsEntryPoint = true;
        Make("Hideout", barrel, typeof(CrabHideout));
        GameObject vase = (GameObject)Resources.Load("prefabs/Vase", typeof(GameObject));
        Make("HideoutEntry", vase, typeof(LobsterHideout)).GetComponent<LobsterHideout>().IsEntryPoint = true;
        Make("Hideout", vase, typeof(LobsterHideout));
        Make("Hangout", (GameObject)Resources.Load("prefabs/StaghornCoral", typeof(GameObject)), typeof(CrabHangout));
        Make("Hangout", (GameObject)Resources.Load("prefabs/LobedBrainCoral", typeof(GameObject)), typeof(LobsterHangout));
        foreach (Transform entry in new[] { barrel.transform.Find("HideoutEntry"), vase.transform.Find("HideoutEntry") })
        {
            entry.localPosition = new Vector3(1.5f, 0f, 0f);
        }
    }

    /// <summary>
    /// The social bar below the title: while the player is logged in (and not building) it slides out to its place and
    /// shows the social player (FacebookPlayerViewer, filled when it first shows), with its wide or medium backing.
    /// </summary>
    static void SocialBar(GameObject title)
    {
        GameObject bar = Make("SocialBar", title);
        bar.SetActive(false);
        SocialBarPosition position = bar.AddComponent<SocialBarPosition>();
        position.positioner = bar.AddComponent<AutoPosition>();
        position.positioner.localPosition = true;
        Vector3 shown = new Vector3(0f, -1.5f, 0f);
        position.positioner.landscape54 = position.positioner.landscapeHD = position.positioner.landscapeSD = shown;
        position.positioner.landscape1610 = position.positioner.landscape169 = shown;
        position.positioner.portrait54 = position.positioner.portraitHD = position.positioner.portraitSD = shown;
        position.positioner.portrait1610 = position.positioner.portrait169 = shown;
        position.socialBarLarge = MakeDrawn("WideBar", bar);
        position.socialBarSmall = MakeDrawn("MediumBar", bar);
        GameObject player = Make("SocialPlayer", bar);
        player.SetActive(false);
        FacebookPlayerViewer viewer = player.AddComponent<FacebookPlayerViewer>();
        viewer.image = MakeDrawn("Picture", player);
        viewer.coins = MakeDrawn("Coins", player, typeof(CCText)).GetComponent<CCText>();
        viewer.score = MakeDrawn("Score", player, typeof(CCText)).GetComponent<CCText>();
        viewer.islandName = MakeLabel(player, string.Empty);
        viewer.reefName = MakeLabel(player, string.Empty);
        position.socialBar = player;
        bar.SetActive(true);
    }

    /// <summary>
    /// The options' social tab (shown while profiles are on, GuiTabSocial): logged in, its page has the log-out button;
    /// logged out, the log-in button.
    /// </summary>
    static void SocialTab(GameObject dialog, TabManager tabs)
    {
        TabButton tab = MakeButton<TabButton>("SocialTab", dialog, -4.5f, 4.3f, "socialnetworking");
        tab.gameObject.AddComponent<GuiTabSocial>();
        tab.manager = tabs;
        tab.socialLoggedInPage = Make("SocialLoggedIn", dialog);
        tab.socialLoggedOutPage = Make("SocialLoggedOut", dialog);
        MakeButton<SocialLogoutButton>("SocialLogOut", tab.socialLoggedInPage, 0f, 1f, string.Empty).toolTip = "socialnetworking";
        MakeButton<FacebookConnectButton>("SocialConnect", tab.socialLoggedOutPage, 0f, 1f, string.Empty).toolTip = "socialnetworking";
        tabs.tabList = new[] { tabs.tabList[0], tab };
        // The tabs sit side by side, each as wide as its picture, which shows the tab's state.
        Material active = new Material(Shader.Find("Diffuse")) { name = "TabActive" };
        Material hover = new Material(Shader.Find("Diffuse")) { name = "TabHover" };
        Material under = new Material(Shader.Find("Diffuse")) { name = "TabUnder" };
        foreach (TabButton t in tabs.tabList)
        {
            t.GetComponent<MeshFilter>().sharedMesh = Quad(1.5f, 0.6f);
            t.tabActive = active;
            t.tabHover = hover;
            t.tabUnder = under;
        }
    }

    /// <summary>An ambience of looping sources (blank clips named after it and the slot), at the user's environment volume.</summary>
    static AudioAmbience Ambience(string name, GameObject parent, int slots)
    {
        GameObject g = Make(name, parent);
        g.SetActive(false);
        AudioAmbience ambience = g.AddComponent<AudioAmbience>();
        ambience.ambientSources = new AudioSource[slots];
        for (int i = 0; i < slots; i++)
        {
            ambience.ambientSources[i] = g.AddComponent<AudioSource>();
            ambience.ambientSources[i].clip = new AudioClip { name = name + i };
        }
        g.SetActive(true);
        return ambience;
    }

    /// <summary>Each island's ambience at the level select: only the current island's plays (LevelSelectUI).</summary>
    static AudioAmbience[] IslandAmbience(System.Collections.Generic.List<GameObject> islands)
    {
        AudioAmbience[] list = new AudioAmbience[islands.Count];
        for (int i = 0; i < list.Length; i++)
        {
            list[i] = Ambience(islands[i].name + "Ambience", islands[i], 1);
        }
        return list;
    }

    /// <summary>
    /// The level's collectibles' progress (M, UserInterface.MetaGameView): one row per metagame object of the level, its
    /// box checked once complete (MetaGameCompletionUI), in a scroll area; Back closes it.
    /// </summary>
    static GameObject MetaGameViewPrefab()
    {
        GameObject view = Engine.NewPrefab("MetaGameView");
        DialogController dialog = view.AddComponent<DialogController>();
        dialog.landscapePos = LevelUI + new Vector3(0f, 0f, -1f);
        dialog.start = dialog.landscapePos + Vector3.up * dialog.distance;
        Label("Title", view, new Vector3(0f, 3f, -0.5f), "%metaGameCompleted%/%metaGameTotal%");
        GameObject list = Make("CompletionList", view, typeof(AutoAlign));
        list.transform.localPosition = new Vector3(0f, 2f, -0.5f);
        MetaGameCompletionUI completion = list.AddComponent<MetaGameCompletionUI>();
        completion.autoAlign = list.GetComponent<AutoAlign>();
        completion.autoAlign.align = AutoAlign.Alignment.VerticalDown;
        completion.autoAlign.gameObjects = new GameObject[0];
        completion.scrollArea = MakeListScroll("CompletionScroll", view, 0f, 5f);
        completion.metagameItemHeight = 1f;
        GameObject row = Part("CompletionItem", typeof(MetaGameCompletionItem));
        MetaGameCompletionItem item = row.GetComponent<MetaGameCompletionItem>();
        item.uncheckedMat = new Material(Shader.Find("Diffuse")) { name = "Unchecked" };
        item.checkedMat = new Material(Shader.Find("Diffuse")) { name = "Checked" };
        item.checkBox = (MeshRenderer)Shown("CheckBox", row, new Vector3(-3f, 0f, 0f)).renderer;
        item.checkBox.sharedMaterial = item.uncheckedMat;
        item.titleText = Label("Title", row, Vector3.zero, string.Empty);
        item.helperText = Label("Helper", row, new Vector3(0f, -0.4f, 0f), string.Empty);
        completion.completionItemPrefab = row;
        GameButton("MetaGameClose", view, new Vector3(0f, -3f, -0.5f), GamePushButton.ButtonAction.MetaGameClose);
        return view;
    }
}
