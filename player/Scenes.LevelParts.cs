// Parts of the splash and level scenes that their code reads but no scene held: the pause dialog GameState opens on focus
// loss, the end screen's award slots, the level's tutorial hint, its ambience, default focus and selectable pads.
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// The dialog GameState opens through the centre dialog when the window loses focus (in any scene, so the splash's
    /// GameState holds it): it keeps the game paused while open; Resume closes it.
    /// </summary>
    static GameObject GamePausePrefab()
    {
        GameObject prefab = NewDialog("GamePause", "options");
        // It opens where the scene's centre dialog is (each scene has its UI plane elsewhere).
        prefab.GetComponent<DialogController>().localPos = true;
        prefab.AddComponent<DialogAutoPause>();
        MakeButton<CloseDialogButton>("Resume", prefab, 0f, -1f, "continue");
        return prefab;
    }

    /// <summary>
    /// The end screen's award slots on its awards page, which EndGameUI fills with the level's achievements and awards
    /// (their picture, title and text; the coins only where an award pays them) and removes where unused.
    /// </summary>
    static AwardViewer[] AwardSlots(GameObject page)
    {
        AwardViewer[] slots = new AwardViewer[3];
        for (int i = 0; i < slots.Length; i++)
        {
            Vector3 at = new Vector3((i - 1) * 4f, 0.5f, 0f);
            AwardViewer slot = slots[i] = Shown("Award" + i, page, at, typeof(AwardViewer)).GetComponent<AwardViewer>();
            slot.image = Shown("AwardImage", slot.gameObject, at + new Vector3(0f, 1f, 0f));
            slot.title = Label("AwardTitle", slot.gameObject, at, null);
            slot.description = Label("AwardText", slot.gameObject, at + new Vector3(0f, -0.6f, 0f), null);
            slot.coinImage = Shown("AwardCoin", slot.gameObject, at + new Vector3(-0.5f, -1.2f, 0f));
            slot.coinCount = Shown("AwardCoins", slot.gameObject, at + new Vector3(0.5f, -1.2f, 0f), typeof(CCText)).GetComponent<CCText>();
        }
        return slots;
    }

    /// <summary>
    /// The level's tutorial hint on its dialog: the step's icon and text, and the close button that completes the step
    /// and closes the hint, as the main menu's does.
    /// </summary>
    static void TutorialHint(TutorialUI tutorial, DialogController hint)
    {
        Vector3 at = hint.landscapePos;
        tutorial.imageIcon = Shown("TutorialIcon", hint.gameObject, at + new Vector3(-3f, 0f, -0.5f));
        tutorial.text = Label("TutorialText", hint.gameObject, at + new Vector3(0f, 0f, -0.5f), null);
        MakeButton<CloseTutorial>("CloseTutorial", hint.gameObject, 0f, -1f, "ok").controller = hint;
    }

    /// <summary>
    /// A level's parts: its ambience (slots 6 to 10 the sunken ship's, on only from island 3's fourth level,
    /// SunkenShipAudio), the pause button as the controller's default focus, the pads as selectable objects.
    /// </summary>
    static void LevelParts(TowerBuilder[] pads, GameObject pause)
    {
        Ambience("LevelAmbience", null, 11).gameObject.AddComponent<SunkenShipAudio>();
        pause.AddComponent<GuiSetDefaultFocus>();
        foreach (TowerBuilder pad in pads)
        {
            pad.gameObject.AddComponent<SelectableObject>();
        }
    }
}
