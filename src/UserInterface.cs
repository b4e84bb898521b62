/*
 * A singleton that opens and closes the in-game panels: the build and upgrade dialogs for the
 * current TowerBuilder, the store, the meta-game progress view and the end-game screens.
 * currentBuildContext records which build or upgrade dialog is open, and HideContextUI clears it.
 * The spawned store, meta-game and end-game objects are kept so later calls can close or replace
 * them. Awake sets the instance, Start checks the required prefabs and hides the finish-searching
 * button, and Update opens the escape menu.
 */
using UnityEngine;
using Parse;

public class UserInterface : MonoBehaviour
{
    public GameObject StoreUIPrefab;
    public GameObject EndGamePrefab;
    public GameObject EndGameMetaPrefab;
    public GameObject MetaGameView;
    public GameObject FinishSearchingButton;
    // prefabs that are instantiated
    public GameObject BuildUIPrefab;
    public GameObject UpgradeUIPrefab;
    public GameObject Objectives;
    public GameObject EscMenuPrefab;
    public DialogController BuildDialog;
    public DialogController UpgradeDialog;
    public DialogController FinalUpgradeDialog;

    /// <summary>
    /// The tower type the build dialog preselects. ShowBuildUI resets any value outside the five
    /// creature builds to CreateOctopus.
    /// </summary>
    public GamePushButton.ButtonAction lastBuiltItem = GamePushButton.ButtonAction.CreateOctopus;

    // state
    private GameObject currentStore;
    /// <summary>
    /// While this holds an object, ShowEndGameUI does not open another screen.
    /// </summary>
    private GameObject currentEndGame;
    private GameObject currentMetaGame;
    private GameObject currentBuildContext;

    public GameObject CurrentBuildContext
    {
        get
        {
            return currentBuildContext;
        }
    }

    public bool IsMetaGameScreenOpen
    {
        get
        {
            return currentMetaGame != null;
        }
    }

    public bool HasObjectives
    {
        get
        {
            return Objectives != null;
        }
    }

    // static instance, singleton pattern
    private static UserInterface s_UI = null;
    /// <summary>
    /// Returns the UserInterface that last ran Awake, or null before any has run.
    /// </summary>
    public static UserInterface Instance
    {
        get
        {
            return s_UI;
        }
    }

    // set singleton instance
    void Awake()
    {
        // Each Awake overwrites the instance, so if there are several, the last one awakened wins.
        s_UI = this;
    }

    public void SetLastBuildItem(GamePushButton.ButtonAction buildItem)
    {
        lastBuiltItem = buildItem;
    }

    /// <summary>
    /// Does nothing without a BuildDialog. Every other dialog is closed before the build dialog
    /// opens. The remembered item is then selected in the currency store and previewed on the
    /// current tower builder.
    /// </summary>
    public void ShowBuildUI()
    {
        if (BuildDialog)
        {
            currentBuildContext = BuildDialog.gameObject;

            DialogController.CloseAllDialogs();

            BuildDialog.OpenDialog();

            // Any other remembered action, for example UpgradeTower, is replaced with
            // CreateOctopus before it reaches the store.
            switch (lastBuiltItem)
            {
                case GamePushButton.ButtonAction.CreateOctopus:
                case GamePushButton.ButtonAction.CreateGrouper:
                case GamePushButton.ButtonAction.CreatePuffer:
                case GamePushButton.ButtonAction.CreateLongnose:
                case GamePushButton.ButtonAction.CreateLionfish:
                    break;
                default:
                    lastBuiltItem = GamePushButton.ButtonAction.CreateOctopus;
                    break;
            }

            GuiManager.Instance.InteractionMode = GuiManager.UIInteractionMode.UIInteraction;

            GameCurrencyStore.Instance.SetCurrentItem(lastBuiltItem);

            if (TowerBuilder.Current != null)
            {
                TowerBuilder.Current.OnHoverEnter(lastBuiltItem);
            }
        }
    }

    /// <summary>
    /// Needs both a current tower builder and an UpgradeDialog. The final dialog is used only when
    /// the tower is at its final stage and a FinalUpgradeDialog is assigned. Otherwise the regular
    /// upgrade dialog opens.
    /// </summary>
    public void ShowUpgradeUI()
    {
        if (TowerBuilder.Current == null || UpgradeDialog == null)
        {
            return;
        }

        bool isFinalUpgrade = TowerBuilder.Current.IsFinalStage;

        if (FinalUpgradeDialog == null)
        {
            isFinalUpgrade = false;
        }

        currentBuildContext = isFinalUpgrade ? FinalUpgradeDialog.gameObject : UpgradeDialog.gameObject;

        PurchaseInfoBar currentPurchaseInfoBar = currentBuildContext.GetComponent<PurchaseInfoBar>();

        // The store item is set to UpgradeTower before the info bar on the chosen dialog
        // refreshes.
        GuiManager.Instance.InteractionMode = GuiManager.UIInteractionMode.UIInteraction;
        GameCurrencyStore.Instance.SetCurrentItem(GamePushButton.ButtonAction.UpgradeTower);

        if (currentPurchaseInfoBar) {
            currentPurchaseInfoBar.UpdateData();
        }

        if (isFinalUpgrade) {
            FinalUpgradeDialog.OpenDialog();
        } else {
            UpgradeDialog.OpenDialog();
        }

        if ((TowerBuilder.Current != null)) {
            TowerBuilder.Current.OnHoverEnter(GamePushButton.ButtonAction.UpgradeTower);
        }
    }

    /// <summary>
    /// Spawns a new store on each call, parented at this object's origin. A second call overwrites
    /// currentStore without destroying the first store.
    /// </summary>
    public void ShowStoreUI()
    {
        currentStore = Object.Instantiate(StoreUIPrefab) as GameObject;
        currentStore.transform.parent = transform;
        currentStore.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Open means currentMetaGame is non-null.
    /// </summary>
    public void TogleMetaGameProgress()
    {
        if (IsMetaGameScreenOpen)
        {
            HideMetaGameProgress();
        }
        else
        {
            ShowMetaGameProgress();
        }
    }

    /// <summary>
    /// An existing view is destroyed outright before a fresh one is instantiated.
    /// </summary>
    public void ShowMetaGameProgress()
    {
        if (currentMetaGame != null)
        {
            GameObject.Destroy(currentMetaGame);
        }

        currentMetaGame = Object.Instantiate(MetaGameView) as GameObject;
    }

    /// <summary>
    /// Expects currentMetaGame to be set. It closes through the view's child DialogController,
    /// which calls MetaGameClosed to destroy the object. With no such dialog, the view stays.
    /// </summary>
    public void HideMetaGameProgress()
    {
        DialogController dialog = currentMetaGame.GetComponentInChildren<DialogController>();

        if (dialog != null)
        {
            dialog.CloseDialog(new DialogController.ClosedCallback(MetaGameClosed));
        }
    }

    /// <summary>
    /// Once the object is destroyed, Unity's overloaded null check makes IsMetaGameScreenOpen
    /// report false again.
    /// </summary>
    public void MetaGameClosed()
    {
        if (currentMetaGame != null)
        {
            GameObject.Destroy(currentMetaGame);
        }
    }

    /// <summary>
    /// Opens the end-game screen only once. While currentEndGame holds an object, further calls do
    /// nothing. The screen is created through CenterDialogController, whose callback stores it, and
    /// the game speed is set back to 1.
    /// </summary>
    public void ShowEndGameUI()
    {
        if (EndGamePrefab == null)
        {
            Debug.LogError("End Game UI prefab is missing.");
            return;
        }

        if (currentEndGame == null)
        {
            CenterDialogController.Instance.Instantiate(EndGamePrefab, delegate(GameObject obj) { currentEndGame = obj; });

            GameState.Instance.GameSpeed = 1.0f;
        }
    }

    /// <summary>
    /// Closes any current end-game screen, through its DialogController when it has one and by
    /// destroying it otherwise. It then instantiates the meta end-game screen in its place.
    /// </summary>
    public void ShowEndGameMetaUI()
    {
        if (EndGameMetaPrefab == null)
        {
            Debug.LogError("End Game Metagame UI prefab is missing.");
            return;
        }

        if (currentEndGame != null)
        {
            DialogController dialog = currentEndGame.GetComponent<DialogController>();

            if (dialog != null)
            {
                dialog.CloseDialog();
            }
            else
            {
                GameObject.Destroy(currentEndGame);
            }
        }

        currentEndGame = Object.Instantiate(EndGameMetaPrefab) as GameObject;
    }

    /// <summary>
    /// Acts only while a build or upgrade dialog is recorded. It ends the tower hover preview,
    /// closes all dialogs, clears the level selection and cancels camera snapping.
    /// </summary>
    public void HideContextUI()
    {
        if (currentBuildContext != null)
        {
            if (TowerBuilder.Current != null)
            {
                TowerBuilder.Current.OnHoverEnd();
            }
            DialogController.CloseAllDialogs();
            LevelState.Instance.SelectObject(null);
            currentBuildContext = null;

            InputHandler.Instance.CancelCameraSnap();
        }
    }

    /// <summary>
    /// Removes the end-game screen and shows the finish-searching button again, undoing what Start
    /// hid.
    /// </summary>
    public void HideEndGameUI()
    {
        if (currentEndGame != null)
        {
            GameObject.Destroy(currentEndGame);
        }

        if (FinishSearchingButton)
        {
            Renderer[] renderers = FinishSearchingButton.GetComponentsInChildren<Renderer>();
            foreach (Renderer r in renderers)
            {
                r.enabled = true;
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        // Start stops at the first missing prefab, so in that case the finish-searching button is
        // neither found nor hidden.
        if (StoreUIPrefab == null)
        {
            Debug.LogError("UserInterface:StoreUIPrefab is null, please assign.");
            return;
        }

        if (EndGamePrefab == null)
        {
            Debug.LogError("UserInterface:EndGamePrefab is null, please assign.");
            return;
        }

        if (MetaGameView == null)
        {
            Debug.LogError("UserInterface:MetaGameView is null, please assign.");
            return;
        }

        // Searches every child GamePushButton. If several carry FinishSearching, the last one
        // found is kept, replacing any button assigned in the inspector.
        GamePushButton[] allButtons = GetComponentsInChildren<GamePushButton> ();
		
        foreach (GamePushButton button in allButtons) {
            if (button.buttonAction == GamePushButton.ButtonAction.FinishSearching) {
                FinishSearchingButton = button.gameObject;
            }
        }

        // Its renderers are disabled rather than the object being deactivated, so HideEndGameUI
        // can turn them back on.
        if (FinishSearchingButton) {
            Renderer[] renderers = FinishSearchingButton.GetComponentsInChildren<Renderer> ();
            foreach (Renderer r in renderers) {
                r.enabled = false;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {	
        // The escape menu opens on key release, and only when GuiManager reports no modal UI.
        if (!GuiManager.Instance.IsModal && Input.GetKeyUp(KeyCode.Escape))
        {
            CenterDialogController.Instance.Instantiate(EscMenuPrefab, null);
        }
    }
}
