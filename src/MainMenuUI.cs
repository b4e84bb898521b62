/*
 * Runs the main menu and reef-building screen. It swaps the title and button bar for the build UI,
 * and it fills up to six build tabs with item buttons read from the item database. The visible tab
 * is drawn through a scrolling render-target camera. Start sets up the default tab, the tutorial
 * scheduling and a settings poll, then starts a coroutine that adds one button per frame and sorts
 * them all at the end. Update runs an idle screensaver: after a set idle time it hides the UI, and
 * any mouse activity, build mode or modal dialog brings the UI back. A single sell prompt sends
 * the player's answer back through a one-shot callback.
 */
using System;
using System.Collections;
using UnityEngine;

public class MainMenuUI : MonoBehaviour
{
    public SimpleAnimations currentTitleObject;
    public SimpleAnimations currentNormalButtonBar;
    public DialogController buildDialog;
    public SimpleAnimations buildMoveLeft;
    public SimpleAnimations buildMoveRight;
    public SimpleAnimations buildEditBar;
    public ScrollArea buildScroll;
    public GameObject sellPromptPrefab;
    public GameObject StoreUIPrefab;
    public GameObject buildButtonPrefab;
    public GameObject selectedObjectPrefab;
    /// <summary>
    /// One AutoAlign per build tab, indexed by tab number. BuildTab.Instance.CurrentTab indexes
    /// into this array, and so does each item's "DefaultTab" value.
    /// </summary>
    public AutoAlign[] buildTabAligns;
    public Material validCostMaterial;
    public Material invalidCostMaterial;
    public GameObject welcomePrefab;
    public GameObject selectionCursor;
    public GameObject EscMenuPrefab;

    public bool screensaverEnabled = false;
    public bool debugTips = false;
    /// <summary>
    /// Idle timer for the screensaver. It is created in Start and restarted by ResetScreensaverTime
    /// whenever there is input, build mode or a modal dialog.
    /// </summary>
    private Timers.Elapsed screenSaverTime;

    /// <summary>
    /// Mouse position from the previous frame, used by Update to measure how far the mouse moved.
    /// </summary>
    private Vector3 lastMousePos;

    private GameObject currentStore = null;

    /// <summary>
    /// The sell prompt that is open, if any. Only one exists at a time, because SellConfirmation
    /// destroys the old one before creating a new one.
    /// </summary>
    private GameObject currentPrompt;

    /// <summary>
    /// Stops HideTitle and ShowTitle from replaying the title animation when it is already in the
    /// requested state.
    /// </summary>
    private bool titleHidden = false;

    /// <summary>
    /// True while ToggleUI has hidden the UI, either by request or by the screensaver.
    /// </summary>
    private bool uiHidden = false;

    /// <summary>
    /// The pending sell-prompt answer handler. CompletePrompt calls it at most once and then clears
    /// it.
    /// </summary>
    private BuySellCallback callback;

    private static MainMenuUI m_instance;

    /// <summary>
    /// Looks up the scene's MainMenuUI once and caches it. If none exists, it logs an error and
    /// returns null.
    /// </summary>
    public static MainMenuUI Instance
    {
        get
        {
            if (m_instance)
                return m_instance;

            m_instance = (MainMenuUI)FindObjectOfType(typeof(MainMenuUI));

            if (m_instance)
                return m_instance;

            Debug.LogError("There is no MainMenuUI in the scene, but a script is trying to access it.");

            return null;
        }
    }

    public void ShowSelectionCursor(bool show)
    {
        selectionCursor.SetActive(show);
    }

    /// <summary>
    /// Checked every frame, so the menu always falls back to tab 1 whenever the current tab has
    /// been cleared.
    /// </summary>
    public void LateUpdate()
    {
        if (BuildTab.Instance.CurrentTab.HasValue == false)
        {
            SwitchTabs(1);
        }
    }

    /// <summary>
    /// Chooses what to hide or show from the current build mode: the build UI in build mode,
    /// otherwise the title and the normal button bar. The hidden flag flips even if the animation
    /// objects are missing.
    /// </summary>
    public void ToggleUI()
    {
        if (uiHidden)
        {
            if (BuildScreenInputHandler.Instance.BuildMode)
            {
                ShowBuildUI();
            }
            else
            {
                ShowTitle();
                ShowNormalButtonBar();
            }
        }
        else
        {
            if (BuildScreenInputHandler.Instance.BuildMode)
            {
                HideBuildUI();
            }
            else
            {
                HideTitle();
                HideNormalButtonBar();
            }
        }

        uiHidden = !uiHidden;
    }

    public void ToggleBuildMode(bool buildMode)
    {
        if (buildMode)
        {
            HideTitle();
            HideNormalButtonBar();
            ShowBuildUI();
        }
        else
        {
            ShowTitle();
            ShowNormalButtonBar();
            HideBuildUI();
        }
    }

    /// <summary>
    /// True only after both the title animation and the button-bar animation have finished playing.
    /// </summary>
    public bool CanToggle
    {
        get
        {
            return (currentTitleObject.IsDone && currentNormalButtonBar.IsDone);
        }
    }

    public bool IsShown
    {
        get
        {
            return !uiHidden;
        }
    }

    /// <summary>
    /// Flags the scroll area's render-target camera as dirty so the button view is drawn again.
    /// </summary>
    public void DirtyCamera()
    {
        if (buildScroll.CameraActor)
        {
            RenderTargetCamera cam = buildScroll.CameraActor.GetComponent<RenderTargetCamera>();
            if (cam)
            {
                cam.IsDirty = true;
            }
        }
    }

    public void ShowSelectedObjectUI()
    {
        selectionCursor.SetActive(true);
    }

    public void HideSelectedObjectUI()
    {
        selectionCursor.SetActive(false);
    }

    /// <summary>
    /// Only the current tab stays interactive. Every renderer and PushButton under each tab's
    /// objects is turned on for the current tab and off for all others. The current tab's buttons
    /// then reload their database values, and the scroll area's renderer is hidden when that tab
    /// has no buttons. CurrentTab must have a value, because its .Value is read after the loop.
    /// </summary>
    public void ShowHideTabs()
    {
        bool enable = false;
        int i;
        for (i = 0; i < buildTabAligns.Length; ++i)
        {
            // CurrentTab is nullable, so when it is null this comparison is false and every tab is
            // switched off.
            enable = (i == BuildTab.Instance.CurrentTab);
            if (buildTabAligns[i] != null)
            {
                if (buildTabAligns[i].gameObjects != null)
                {
                    foreach (GameObject go in buildTabAligns[i].gameObjects)
                    {
                        if (go == null)
                        {
                            continue;
                        }
                        Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
                        if (renderers != null)
                        {
                            foreach (Renderer rend in renderers)
                            {
                                rend.enabled = enable;
                            }
                        }

                        PushButton[] pushbuttons = go.GetComponentsInChildren<PushButton>();
                        foreach (PushButton b in pushbuttons)
                        {
                            b.enabled = enable;
                        }
                    }
                }
            }

        }

        if (buildTabAligns[BuildTab.Instance.CurrentTab.Value] != null)
        {
            if (buildTabAligns[BuildTab.Instance.CurrentTab.Value].gameObjects != null)
            {
                foreach (GameObject go in buildTabAligns[BuildTab.Instance.CurrentTab.Value].gameObjects)
                {
                    ReefBuilderPushButton rbb = go.GetComponent<ReefBuilderPushButton>();
                    if (rbb)
                    {
                        rbb.UpdateDatabaseValues();
                    }
                }
            }
        }

        if (!buildTabAligns[BuildTab.Instance.CurrentTab.Value] || (buildTabAligns[BuildTab.Instance.CurrentTab.Value].gameObjects == null ||
            buildTabAligns[BuildTab.Instance.CurrentTab.Value].gameObjects.Length == 0))
        {
            buildScroll.renderer.enabled = false;
        }
        else
        {
            buildScroll.renderer.enabled = true;
        }
    }

    /// <summary>
    /// Lays out the current tab, then places the scroll camera so its view starts at the top edge
    /// of the layout. For example, with the layout centred at y 0, extents.y 10 and
    /// orthographicSize 4, the start y is 10 - 4 = 6 and the end y is -10 + 4 = -6. When the layout
    /// is no taller than the view, the end is set equal to the start, so the area does not scroll.
    /// </summary>
    public void UpdateScrollArea()
    {
        if (buildScroll == null)
        {
            Debug.LogError("No ScrollArea assigned to the mainmenuui.");
            return;
        }

        if (buildScroll.cameraActor == null)
        {
            Debug.LogError("There is no Virtual Window Camera assigned to the scroll area, but main menu ui expects one.");
            return;
        }

        AutoAlign alignment = buildTabAligns[BuildTab.Instance.CurrentTab.Value];
        // Items must be aligned before the layout bounds and scroll range are read below.
        alignment.AlignItems();

        // Figure out how for we can scroll.
        buildScroll.CalculateScrollRange(alignment);
        // assign our current scroll actor based on the current align class.
        buildScroll.T = 0;
        Vector3 startPos = buildScroll.CameraActor.startPos;
        Vector3 endPos = buildScroll.CameraActor.endPos;
        float x = alignment.transform.position.x;
        startPos.x = x;
        endPos.x = x;
        startPos.y = (alignment.LayoutBounds.center.y + alignment.LayoutBounds.extents.y) - buildScroll.CameraActor.camera.orthographicSize;
        endPos.y = (alignment.LayoutBounds.center.y - alignment.LayoutBounds.extents.y) + buildScroll.CameraActor.camera.orthographicSize;

        buildScroll.CameraActor.startPos = startPos;

        // The layout overflows the camera view only when its half-height is greater than the
        // orthographic size, which is itself a half-height.
        if (alignment.LayoutBounds.extents.y > buildScroll.CameraActor.camera.orthographicSize)
        {
            buildScroll.T = 0;
            buildScroll.CameraActor.endPos = endPos;
        }
        else
        {
            buildScroll.CameraActor.endPos = startPos;
        }

        // Snaps the camera to the top of the new tab's content before the scroll rate is
        // recalculated.
        buildScroll.CameraActor.transform.position = startPos;
        buildScroll.CalculateScrollRate();

        if (!buildTabAligns[BuildTab.Instance.CurrentTab.Value] || (buildTabAligns[BuildTab.Instance.CurrentTab.Value].gameObjects == null ||
            buildTabAligns[BuildTab.Instance.CurrentTab.Value].gameObjects.Length == 0))
        {
            buildScroll.renderer.enabled = false;
        }
        else
        {
            buildScroll.renderer.enabled = true;
            RenderTargetCamera cam = buildScroll.CameraActor.GetComponent<RenderTargetCamera>();
            if (cam != null)
            {
                cam.IsDirty = true;
            }
        }
    }

    /// <summary>
    /// Does nothing if the tab is already selected or if the index is past the last tab. Otherwise
    /// the new tab is stored first, because UpdateScrollArea and ShowHideTabs both read CurrentTab.
    /// </summary>
    public void SwitchTabs(int newTab)
    {
        if (newTab == BuildTab.Instance.CurrentTab)
        {
            return;
        }

        if (newTab < buildTabAligns.Length)
        {
            BuildTab.Instance.CurrentTab = newTab;

            UpdateScrollArea();

            ShowHideTabs();
        }
    }

    /// <summary>
    /// Plays the title animation in reverse to hide it. The hidden flag is only set when a title
    /// object exists.
    /// </summary>
    public void HideTitle()
    {
        if (titleHidden == true)
        {
            return;
        }
        if (currentTitleObject != null)
        {
            currentTitleObject.PlayReverse();
            titleHidden = true;
        }
    }

    public void HideNormalButtonBar()
    {
        if (currentNormalButtonBar != null)
        {
            currentNormalButtonBar.PlayReverse();
        }
    }

    /// <summary>
    /// Closes the build dialog, reverses the side panels, and also clears the reef object that is
    /// currently selected.
    /// </summary>
    public void HideBuildUI()
    {
		if (buildDialog)
		{
        	buildDialog.CloseDialog();
		}
        
		if (buildMoveLeft)
		{
			buildMoveLeft.PlayReverse();
		}
        
		if (buildMoveRight)
		{
            buildMoveRight.PlayReverse();
		}

        if (ReefBuilder.Instance.CurrentSelectedObject)
        {
            ReefBuilder.Instance.CurrentSelectedObject = null;
        }
    }

    public void ShowTitle()
    {
        if (titleHidden == false)
        {
            return;
        }
        if (currentTitleObject != null)
        {
            currentTitleObject.Play();
            titleHidden = false;
        }
    }

    public void ShowNormalButtonBar()
    {
        if (currentNormalButtonBar != null)
        {
            currentNormalButtonBar.Play();
        }
    }

    public void ShowBuildUI()
    {
		if (buildDialog)
		{
        	buildDialog.OpenDialog();
		}
        
		if (buildMoveLeft)
		{
			buildMoveLeft.Play();
		}
        
		if (buildMoveRight)
		{
			buildMoveRight.Play();
		}
    }

    /// <summary>
    /// The new store instance becomes the GUI's modal owner, which also keeps the screensaver timer
    /// reset while it is open.
    /// </summary>
    public void ShowStoreUI()
    {
        currentStore = (GameObject)Instantiate(StoreUIPrefab);
        GuiManager.Instance.SetModalOwner(currentStore);
    }

    public void HidingStoreUI()
    {
    }

    /// <summary>
    /// Replaces any open sell prompt and any pending callback with the new ones. An old callback is
    /// dropped without being called. When no prompt prefab is set, nothing happens and the callback
    /// is never stored.
    /// </summary>
    public void SellConfirmation(BuySellCallback c)
    {
        if (sellPromptPrefab)
        {
            if (currentPrompt)
            {
                Destroy(currentPrompt);
            }
            callback = c;
            currentPrompt = (GameObject)Instantiate(sellPromptPrefab);
        }
    }

    /// <summary>
    /// Closes the prompt's dialog and then passes the answer to the stored callback. The callback
    /// is cleared afterwards, so a second call does not repeat the answer.
    /// </summary>
    public void CompletePrompt(bool confirm)
    {
        if (currentPrompt != null)
        {
            DialogController d = currentPrompt.GetComponent<DialogController>();
            if (d)
                d.CloseDialog();
        }
        
        if (callback != null)
        {
            callback(confirm);
            callback = null;
        }
    }

    public delegate void BuySellCallback(bool confirm);

	/// <summary>
	/// Refreshes the database values on every build button in every tab, not only the visible one,
	/// then redraws the scroll view.
	/// </summary>
	public void UpdateBuildButtons()
	{
		foreach (AutoAlign align in buildTabAligns)
		{
			if (align.gameObjects == null || align.gameObjects.Length == 0)
			{
				continue;
			}

			foreach (GameObject go in align.gameObjects)
			{
				ReefBuilderPushButton rb = go.GetComponent<ReefBuilderPushButton>();
				if (rb != null)
				{
					rb.UpdateDatabaseValues();
				}
			}
		}
		DirtyCamera();
	}

    /// <summary>
    /// Sorts one tab's buttons with AlignmentSorter and re-lays them out. An out-of-range tab or a
    /// tab with no object array is only logged.
    /// </summary>
    private void SortItemButtons(int buildTab)
    {
        if (buildTab < 0 || buildTab >= buildTabAligns.Length || buildTabAligns[buildTab].gameObjects == null)
        {
            Debug.Log("Can't Sort!");
            return;
        }

        GameObject[] gos = buildTabAligns[buildTab].gameObjects;
        IComparer sorter = new AlignmentSorter();

        Array.Sort(gos, sorter);

        buildTabAligns[buildTab].gameObjects = gos;
        buildTabAligns[buildTab].AlignItems();
    }

    /// <summary>
    /// Orders build buttons: unlocked items come before locked ones, then lower cost first, then by
    /// name in reverse case-insensitive order. For example, costs 50 and 30 give 50 - 30 = 20, so
    /// the cost-30 item comes first. At equal cost, "Coral" sorts before "Anemone" because the
    /// arguments to string.Compare are swapped. Pairs with a null object or no
    /// ReefBuilderPushButton compare as equal.
    /// </summary>
    public class AlignmentSorter : IComparer
    {
        public int Compare(object x, object y)
        {
            GameObject xx = (GameObject)x;
            GameObject yy = (GameObject)y;
            if (xx == null || yy == null)
            {
                return 0;
            }

            ReefBuilderPushButton xItem = xx.GetComponent<ReefBuilderPushButton>();
            ReefBuilderPushButton yItem = yy.GetComponent<ReefBuilderPushButton>();

            if (xItem == null || yItem == null)
            {
                return 0;
            }
            if (xItem.Locked && !yItem.Locked)
            {
                return 1;
            }
            if (yItem.Locked && !xItem.Locked)
            {
                return -1;
            }

            int costRet = (xItem.Cost - yItem.Cost);
            if (costRet != 0)
            {
                return costRet;
            }

            return string.Compare(yItem.itemDB.Name, xItem.itemDB.Name, true);
        }
    }

    /// <summary>
    /// Creates one build button for an item database entry and places it in the tab named by the
    /// parent database's "DefaultTab". Entries marked "shown" false are skipped. Outside
    /// pre-release, a missing localized name is only logged, but a missing prefab or material skips
    /// the item.
    /// </summary>
    private void LoadBuildButtons(Database itemDB)
    {
        if (itemDB == null)
        {
            return;
        }

        if (itemDB.GetBoolValue("shown", true) == false)
        {
            return;
        }

        if (buildButtonPrefab == false)
        {
            Utils.LogError("No BuildButtonPrefab is assigned to the MainMenuUI");
            return;
        }

        if (ApplicationState.IsPreRelease == false)
        {
            if (Localize.HasString(itemDB.GetStringValue("nameKey", string.Empty)) == false)
            {
                Debug.Log(itemDB.Path + " button does not have descriptive text.");
            }


            if (PrefabManagement.Instance.FindPrefab(itemDB.GetStringValue("PrefabName", string.Empty)) == null)
            {
                Debug.Log(itemDB.Path + " button not shown because the prefab " + itemDB.GetStringValue("PrefabName", string.Empty) + " could not be found");
                return;
            }

            if (MaterialManagement.Instance.FindMaterial(itemDB.GetStringValue("MaterialName", string.Empty)) == null)
            {
                Debug.Log(itemDB.Path + " button not shown because the material " + itemDB.GetStringValue("MaterialName", string.Empty) + " could not be found");
                return;
            }
        }

        GameObject obj = (GameObject)Instantiate(buildButtonPrefab);
        ReefBuilderPushButton itemNow = obj.GetComponent<ReefBuilderPushButton>();

        obj.transform.parent = gameObject.transform;
        if (itemNow == null)
        {
            Utils.LogError("There was no ReefBuilderPushButton attatched to the instantiated buildButtonPrefab.");
            return;
        }

        // A missing "DefaultTab" gives -1, which puts the item on no tab.
        int tab = itemDB.Parent.GetIntValue("DefaultTab", -1);
        if (tab < 0 || tab >= buildTabAligns.Length)
        {
            return;
        }

        itemNow.UpdateDatabaseValues(itemDB.Name, tab, itemDB);
        buildTabAligns[tab].AddObject(obj);
        // Runs again so the new button's renderers and PushButtons match the visibility of the tab
        // it was added to.
        ShowHideTabs();
    }

    /// <summary>
    /// Destroys every button in every tab and leaves each tab's array null before it is re-laid out
    /// empty.
    /// </summary>
    private void ClearAlignments()
    {
        foreach (AutoAlign align in buildTabAligns)
        {
            foreach (GameObject go in align.gameObjects)
            {
                Destroy(go);
            }
            align.gameObjects = null;
            align.AlignItems();
        }
    }

    /// <summary>
    /// Sorts the fixed tab indices 0 to 5, then rebuilds the scroll area for the current tab.
    /// </summary>
    public void SortButtons()
    {
        SortItemButtons(0);
        SortItemButtons(1);
        SortItemButtons(2);
        SortItemButtons(3);
        SortItemButtons(4);
        SortItemButtons(5);

        UpdateScrollArea();
    }

    /// <summary>
    /// Waits for a free moment: while any dialog is open, it reschedules itself two time units
    /// later and returns. With debugTips on, it also schedules itself again after showing, so tips
    /// keep repeating. A tip is shown only when no tutorial step is active.
    /// </summary>
    void ShowTutorial()
    {
        if (DialogController.IsADialogOpen)
        {
            GameState.Instance.AddEvent(2f, new Action(ShowTutorial));
            return;
        }
        if (debugTips)
        {
            GameState.Instance.AddEvent(2f, new Action(ShowTutorial));
        }
        SelviroTutorial.Instance.UpdateTutorialSettings();
        TutorialItem currTut = SelviroTutorial.Instance.GetCurrent();
        SelviroTutorial.Instance.ShowTutorial();
        if (!SelviroTutorial.Instance.InTutorial && TipManager.Instance != null)
        {
            TipManager.Instance.ShowTip();
        }
    }

    #region ScreenSaver
    /// <summary>
    /// Any activity restarts the idle timer and brings the UI back if the screensaver hid it.
    /// </summary>
    public void ResetScreensaverTime()
    {
        screenSaverTime.Reset(true, Timers.State.None);
        
        if (uiHidden)
            ToggleUI();
    }
    #endregion

    #region User Settings
    /// <summary>
    /// Reschedules itself on every call, so the screensaver profile setting is re-read every two
    /// time units from Start onward.
    /// </summary>
    void UpdateSettings()
    {
        LevelState.Instance.AddEvent(2f, new Action(UpdateSettings));
        screensaverEnabled = PlayerProfile.Instance.GetProfileBool("screensaver", false, false);
    }
    #endregion

    #region Coroutines
    /// <summary>
    /// Walks every category of the item database and every item inside it. It waits one frame per
    /// button so creation is spread over frames. The buttons are sorted only after all of them
    /// exist.
    /// </summary>
    IEnumerator LoadMenuButtons()
    {
        yield return new WaitForEndOfFrame();
        for (int riSub = 0; riSub < ReefItemData.DB.NumSubDB; ++riSub)
        {
            Database itemDB = ReefItemData.DB.GetSubDB(riSub);
            for (int n = 0; n < itemDB.NumSubDB; ++n)
            {
                Database subItemDB = itemDB.GetSubDB(n);

                LoadBuildButtons(subItemDB);
                yield return new WaitForEndOfFrame();
            }
        }

        SortButtons();

        yield break;
    }
    #endregion

    #region Unity Overrides
    /// <summary>
    /// The order matters here. Tabs are cleared before the default tab is chosen and before the
    /// buttons load. lastMousePos is seeded so the first Update sees no movement.
    /// </summary>
    void Start()
    {
        screenSaverTime = new Timers.Elapsed();
        screenSaverTime.StartTimer();

        GuiManager.Instance.InteractionMode = GuiManager.UIInteractionMode.UIInteraction;
        // The welcome dialog appears until it is first shown, after which its callback saves
        // "Welcome" as false.
        if (GameDatabase.Instance.UserDB.GetBoolValue("Welcome", true))
        {
            CenterDialogController.Instance.Instantiate(welcomePrefab, delegate(GameObject obj)
            {
                GameDatabase.Instance.UserDB.SetBoolValue("Welcome", false);
                GameDatabase.Instance.Save(true);
            });
        }
        ClearAlignments();

        if (BuildTab.Instance.CurrentTab.HasValue == false)
        {
            SwitchTabs(1);
        }

        // Before level 1-1 is completed, the tutorial settings and next tutorial item are prepared
        // first. Either way, the tutorial is shown after a delay.
        if (GameDatabase.Instance.UserDB.GetBoolValue(GameDatabase.GetLevelCompleteString(1, 1), false))
        {
            GameState.Instance.AddEvent(2f, new Action(ShowTutorial));
        }
        else
        {
            SelviroTutorial.Instance.UpdateTutorialSettings();
            TutorialManager.Instance.FindNextItem();
            GameState.Instance.AddEvent(2f, new Action(ShowTutorial));
        }

        lastMousePos = Input.mousePosition;

        UpdateSettings();

        StartCoroutine("LoadMenuButtons");
    }

    /// <summary>
    /// When the screensaver is on and the idle time passes 120 without the UI hidden, it posts one
    /// of four notifications at random and hides the UI. Build mode, a modal dialog, a mouse press
    /// or mouse movement reset the idle time.
    /// </summary>
    void Update()
    {
        if (screensaverEnabled && screenSaverTime.ElapsedTime > 120 && !uiHidden)
        {
            // Range with int arguments excludes the upper bound, so this gives 0 to 3 and the
            // default case handles 3.
            switch (UnityEngine.Random.Range(0, 4))
            {
                case 0:
                    NotificationManager.Instance.AddNotification("screensavertitle", "screensavertitle", MaterialManagement.Instance.FindMaterial("ri_ships_wheel"));
                    break;
                
                case 1:
                    NotificationManager.Instance.AddNotification("screensavertitle", "screensavertitle", MaterialManagement.Instance.FindMaterial("ri_flameangel"));
                    break;
                case 2:
                    NotificationManager.Instance.AddNotification("screensavertitle", "screensavertitle", MaterialManagement.Instance.FindMaterial("2dolphins"));
                    break;

                default:
                    NotificationManager.Instance.AddNotification("screensavertitle", "screensavertitle", MaterialManagement.Instance.FindMaterial("ri_tikitrophy"));
                    break;
            }
            ToggleUI();
        }
		
		if (BuildScreenInputHandler.Instance.BuildMode || GuiManager.Instance.IsModal)
		{
			ResetScreensaverTime();
		}

        if (!GuiManager.Instance.IsModal && Input.GetKeyUp(KeyCode.Escape))
        {
            CenterDialogController.Instance.Instantiate(EscMenuPrefab, null);
        }

        Vector3 mouseMove = Input.mousePosition - lastMousePos;
        lastMousePos = Input.mousePosition;

        // A squared distance over 16 means the mouse moved more than 4 pixels since the last
        // frame.
        if (Utils.IsMouseButtonDown() || mouseMove.sqrMagnitude > 16)
        {
            ResetScreensaverTime();
        }
    }
    #endregion
}
