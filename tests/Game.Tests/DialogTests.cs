using System;
using System.IO;
using UnityEngine;
using Xunit;

// Dialogs and controls, driven by pointer and keys through the GuiManager.
public class DialogTests
{
    /// <summary>
    /// Each tab is a button at the given x and y = 2, with a 2 by 1 quad to be hit, linked to its
    /// manager and the page it shows.
    /// </summary>
    static TabButton Tab(TabManager manager, string name, float x, GameObject page)
    {
        TabButton tab = UiRig.Button<TabButton>(name, manager.gameObject, x, 2f);
        UiRig.Quad(tab.gameObject, 2f, 1f);
        tab.manager = manager;
        tab.page = page;
        return tab;
    }

    [Fact]
    public void DialogOpensPausedShowsOneTabPageAndClosesUnpaused()
    {
        GuiManager gui = UiRig.Start();
        // GameState holds the pause flag the asserts read.
        UiRig.Make("GameState", null, typeof(GameState), typeof(UserPreferences));
        GameObject dialog = UiRig.Make("OptionsDialog", null);
        DialogController dc = dialog.AddComponent<DialogController>();
        dc.persistent = true;
        UiRig.Make("Pause", dialog, typeof(DialogAutoPause));
        TabManager tabs = UiRig.Make("Tabs", dialog, typeof(TabManager)).GetComponent<TabManager>();
        GameObject soundPage = UiRig.Make("SoundPage", tabs.gameObject);
        GameObject videoPage = UiRig.Make("VideoPage", tabs.gameObject);
        TabButton video = Tab(tabs, "VideoTab", 2f, videoPage);
        tabs.tabList = new[] { Tab(tabs, "SoundTab", -2f, soundPage), video };
        CloseDialogButton close = UiRig.Button<CloseDialogButton>("Close", dialog, 0f, -2f);
        // With unPauseGame off, the unpause seen after closing has to come from the
        // DialogAutoPause child.
        close.unPauseGame = false;
        OpenDialogButton open = UiRig.Button<OpenDialogButton>("Options", null, 0f, -4f);
        open.dialog = dialog;
        Engine.RunFrames(2);
        Assert.False(dc.IsThisDialogOpen);

        UiRig.Tap(open.gameObject);
        Engine.RunFrames(30);
        Assert.True(dc.IsThisDialogOpen);
        Assert.True(gui.IsModal);
        Assert.True(GameState.Instance.PauseGame);
        // The first tab's page shows when the dialog opens; tapping the second tab sets ActiveTab
        // to 1.
        Assert.True(soundPage.activeSelf);
        Assert.False(videoPage.activeSelf);

        UiRig.Tap(video.gameObject);
        Assert.Equal(1, tabs.ActiveTab);
        Assert.False(soundPage.activeSelf);
        Assert.True(videoPage.activeSelf);

        UiRig.Tap(close.gameObject);
        Engine.RunFrames(30);
        Assert.Equal(DialogController.state.Closed, dc.current);
        Assert.False(gui.IsModal);
        Assert.False(GameState.Instance.PauseGame);
        // A UnityEngine.Object tests true only while not destroyed: the persistent dialog outlives
        // its closing.
        Assert.True(dialog);
    }

    [Fact]
    public void CenteredDialogIsCreatedOpenAndDestroyedOnceClosed()
    {
        GuiManager gui = UiRig.Start();
        UiRig.Make("GameState", null, typeof(GameState), typeof(UserPreferences));
        CenterDialogController center = UiRig.Make("Dialogs", gui.gameObject, typeof(CenterDialogController)).GetComponent<CenterDialogController>();
        GameObject prefab = Engine.NewPrefab("Notice");
        prefab.AddComponent<DialogController>();
        UiRig.Button<CloseDialogButton>("OK", prefab, 0f, -1f);
        OpenDialogButton open = UiRig.Button<OpenDialogButton>("Show", null, 0f, -4f);
        open.dialog = prefab;
        // With create on, the prefab is instantiated rather than opened in place, and the copy
        // appears under CenterDialogController.
        open.create = true;
        Engine.RunFrames(2);

        UiRig.Tap(open.gameObject);
        Engine.RunFrames(30);
        DialogController notice = center.GetComponentInChildren<DialogController>();
        Assert.NotNull(notice);
        Assert.True(notice.IsThisDialogOpen);
        Assert.True(gui.IsModal);

        UiRig.Tap(notice.transform.Find("OK").gameObject);
        Engine.RunFrames(30);
        // The created copy has been destroyed once closed.
        Assert.False(notice);
        Assert.False(gui.IsModal);
    }

    [Fact]
    public void TypedKeysEditTheFocusedTextEntry()
    {
        UiRig.Start();
        GuiTextEntry entry = UiRig.Drawn("Name", null, typeof(BoxCollider), typeof(CCText), typeof(GuiTextEntry)).GetComponent<GuiTextEntry>();
        entry.gameObject.layer = Layers.UI;
        Engine.RunFrames(1);
        // Before the entry has focus, typed keys change nothing.
        UiRig.Key(KeyCode.X);
        Assert.Equal("", entry.Text);

        UiRig.Tap(entry.gameObject);
        // A with the extra flag comes out capital and the rest lower case, giving "Ab1"; Backspace
        // then removes the 1.
        UiRig.Key(KeyCode.A, true);
        UiRig.Key(KeyCode.B);
        UiRig.Key(KeyCode.Alpha1);
        UiRig.Key(KeyCode.Backspace);
        Assert.Equal("Ab", entry.Text);
        // Backspace at the start has nothing before the cursor to delete.
        entry.pos = 0;
        UiRig.Key(KeyCode.Backspace);
        Assert.Equal("Ab", entry.Text);
        // Delete at the start removes the character after the cursor, leaving "b".
        UiRig.Key(KeyCode.Delete);
        Assert.Equal("b", entry.Text);
        // The entry's attached text object must show the new text too.
        Assert.StartsWith("b", entry.text.Text);
    }

    [Fact]
    public void HoveredButtonShowsItsTooltipAboveItForAWhile()
    {
        GuiManager gui = UiRig.Start();
        GameObject tip = Engine.NewPrefab("Tooltip");
        tip.AddComponent<Tooltip>().text = UiRig.Drawn("Text", tip, typeof(LocalizeText)).GetComponent<LocalizeText>();
        gui.tooltipPrefab = tip;
        PushButton build = UiRig.Button<PushButton>("Build", null, 2f, -1f);
        UiRig.Quad(build.gameObject, 2f, 1f);
        build.toolTip = "SelectTower";
        Engine.RunFrames(1);

        UiRig.Point(build.gameObject);
        // 40 frames of hovering let the tooltip appear.
        Engine.RunFrames(40);
        Assert.NotNull(gui.currentToolTip);
        Assert.Equal("Select a fish to build", gui.currentToolTip.GetComponent<Tooltip>().text.Text);
        // The tooltip is centred on the button's x of 2 and raised above its y of -1.
        Assert.Equal(2f, gui.currentToolTip.transform.position.x, 3);
        Assert.True(gui.currentToolTip.transform.position.y > -0.5f);

        // 150 more frames and the tooltip has been destroyed.
        Engine.RunFrames(150);
        Assert.False(gui.currentToolTip);
    }

    [Fact]
    public void DraggingAndTheWheelScrollTheArea()
    {
        UiRig.Start();
        ScrollArea area = UiRig.Drawn("List", null, typeof(MeshCollider), typeof(ScrollArea)).GetComponent<ScrollArea>();
        UiRig.Quad(area.gameObject, 6f, 6f);
        Engine.RunFrames(1);
        Camera cam = GuiManager.Instance.camera;

        // The drag runs from world y -1 to y 1 over a 6 by 6 area and must leave T at 0.2; the
        // wheel then takes it to 0.3.
        Engine.SetMousePosition(cam.WorldToScreenPoint(new Vector3(0f, -1f, 0f)));
        Engine.RunFrames(1);
        Engine.SetMouseButton(0, true);
        Engine.RunFrames(1);
        Engine.SetMousePosition(cam.WorldToScreenPoint(new Vector3(0f, 1f, 0f)));
        Engine.RunFrames(1);
        Engine.SetMouseButton(0, false);
        Engine.RunFrames(1);
        Assert.Equal(0.2f, area.T, 3);

        Engine.SetAxis("Mouse ScrollWheel", -1f);
        Engine.RunFrames(1);
        Assert.Equal(0.3f, area.T, 3);

        // Losing and regaining focus leaves an area without a virtual window alone.
        TextWriter console = Console.Out;
        // Console output is captured so that any exception logged during the focus change shows up
        // in the assert; the finally restores it for later tests.
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            Engine.SetFocus(false);
            Engine.SetFocus(true);
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.DoesNotContain("Exception", log.ToString());
    }
}
