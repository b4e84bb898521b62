/*
 * Drives the level select screen by tracking one selected SelectLevel, mirroring it into GameState
 * and the cinematic camera, and stepping it forward or back from keys, controller bumpers, mouse
 * buttons and touch drags. The selection is held twice: as the SelectLevel itself and as
 * zero-based island and level indices used for neighbour lookups and progress checks, while
 * SelectLevel numbers and database keys are one-based. Start restores the last saved selection,
 * and FinishInitialize runs 0.1 seconds later to raise completed-level flags and, after a finished
 * level, to auto-advance. Each move writes the selection back to the user database and saves it.
 */
using System;
using UnityEngine;
using Hashtable = System.Collections.Hashtable;

/// <summary>
/// Centralized level select processing
/// </summary>
[AddComponentMenu("SelviRo/Level Select/Level Select UI")]
public class LevelSelectUI : MonoBehaviour
{
	/// <summary>
	/// Cached singleton, filled lazily by Instance rather than in Start.
	/// </summary>
	static protected LevelSelectUI s_levelSelectUI = null;

	public GameObject selectedObjectSystem;
	private ParticleSystem selectSystem;
	public Material UncollectedFlag;
	public Material OneStarFlag;
	public Material TwoStarFlag;
	public Material ThreeStarFlag;
	
	public LocalizeText reefName;
	public LocalizeText islandName;

    public GameObject leftArrow;
    public GameObject rightArrow;

	/// <summary>
	/// Screen position where the current touch drag began; reset after each drag step so one long
	/// drag can move several levels.
	/// </summary>
	private Vector3 touchStart = Vector3.zero;

	#region Variables
		
	/// <summary>
	/// User database key holding the last selected island number (one-based).
	/// </summary>
	public const string lastIsland = "mudhen";
	/// <summary>
	/// User database key for the last selected level number; read with lastIsland at startup and
	/// written on every move.
	/// </summary>
	public const string lastLevel = "passengerpigeon";
	/// <summary>
	/// Lazily filled cache of every SelectLevel in the scene; lookups scan it linearly.
	/// </summary>
	private SelectLevel[] levelsInGame = null;
    public AudioAmbience[] islandAmbientList;
    /// <summary>
    /// Zero-based level index within the island, kept in step with currentLevelSelection by the
    /// CurrentLevel setter.
    /// </summary>
    private int currentLevel = 0;
	private int currentIsland = 0;
    /// <summary>
    /// Bound that FindNextLevel compares a one-based island number against; with 7, going past
    /// level 8 of island 6 clamps back to island 6 level 8.
    /// </summary>
    private int maxIslands = 7;
    private Database dbLevels = null;
    private SelectLevel currentLevelSelection = null;
	private bool isLoading = false;
	
	#endregion

    #region Properties

    static public LevelSelectUI Instance
    {
        get
        {
            // Returns the cached instance, otherwise searches the scene and caches the result;
            // null when no LevelSelectUI exists.
            if (s_levelSelectUI) return s_levelSelectUI;
            s_levelSelectUI = FindObjectOfType(typeof(LevelSelectUI)) as LevelSelectUI;
            if (s_levelSelectUI) return s_levelSelectUI;
            return null;
        }
    }

    public bool CanPlay
    {
        // True once any level has been selected.
        get { return currentLevelSelection != null; }
    }

    /// <summary>
    /// Gets or sets the currently selectly level to be played
    /// </summary>
    public SelectLevel CurrentLevel
    {
        get { return currentLevelSelection; }
        set
        {
            // A null value is ignored, so a failed lookup keeps the previous selection.
            if (value == null) return;
            currentLevelSelection = value;
            GameState.Instance.CurrentIsland = currentLevelSelection.IslandNumber;
            GameState.Instance.CurrentLevel = currentLevelSelection.LevelNumber;
            // The camera move fires on every assignment, including the restores in Start and
            // FinishInitialize.
            CinematicCamera.Instance.MoveToSelectedLevel(value, 5f);
            // Converts to zero-based indices, so island 2 level 3 stores currentIsland 1 and
            // currentLevel 2.
            currentLevel = currentLevelSelection.LevelNumber - 1;
            currentIsland = currentLevelSelection.IslandNumber - 1;
            // Localization keys are built from the one-based numbers; island 2 level 3 gives
            // Level2_3 and Island2.
            reefName.SetTextID("Level" + currentLevelSelection.IslandNumber + "_" + currentLevelSelection.LevelNumber, String.Empty);
            islandName.SetTextID("Island"+currentLevelSelection.IslandNumber, null);
        }
    }

    /// <summary>
    /// Gets the database of the currently selected level
    /// </summary>
    public Database CurrentLevelDatabase
    {
        get
        {
            // Requires dbLevels and a current selection; returns null when the island sub-database
            // is missing, otherwise the level sub-database lookup result.
            Database dbIsland = dbLevels.GetSubDB("island" + currentLevelSelection.IslandNumber, false);
            if (dbIsland == null) { return null; }
            Database dbLevel = dbIsland.GetSubDB("level" + currentLevelSelection.LevelNumber, false);
            return dbLevel;
        }
    }

    /// <summary>
    /// Determines if we can move the highlight to the next level
    /// </summary>
    public bool CanMoveNext
    {
        get 
        {
            // Moving forward is allowed only once the selected level is marked complete in the
            // user database, or at any time in god mode; the +1 converts back to one-based
            // numbers.
            if (GameDatabase.Instance.UserDB.GetBoolValue(GameDatabase.GetLevelCompleteString(currentIsland + 1, currentLevel + 1), false) ||
                UserPreferences.Instance.GodMode)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Determines if we can move the highlight to the previous level
    /// </summary>
    public bool CanMovePrev
    {
        get 
        {
            // False when no SelectLevel exists for the previous slot; from island 1 level 1 the
            // lookup becomes island 0 level 1.
            SelectLevel sl = FindPrevLevel(currentIsland + 1, currentLevel + 1);
            if (sl == null) { return false; }
            return currentIsland != sl.IslandNumber || currentLevel != sl.LevelNumber;
        }
    }

    #endregion

    /// <summary>
    /// Localizes and finds a selectable level from the in game instances
    /// </summary>
    /// <param name="island">island to find (as 1 based)</param>
    /// <param name="level">level to find (as 1 based)</param>
    /// <returns>null or the found selectable level</returns>
    public SelectLevel FindPrevLevel(int island, int level)
    {
        // Steps back one level, wrapping to level 8 of the previous island: island 3 level 1
        // becomes island 2 level 8, and island 1 level 1 becomes island 0 level 1.
        level--;
        if (level < 1)
        {
            island--;
            if (island < 1)
            {
                island = 0;
                level = 1;
            }
            else
            {
                level = 8;
            }
        }
        return FindSelectLevel(island, level);
    }

    /// <summary>
    /// Localizes and finds a selectable level from the in game instances
    /// </summary>
    /// <param name="island">island to find (as 1 based)</param>
    /// <param name="level">level to find (as 1 based)</param>
    /// <returns>null or the found selectable level</returns>
    public SelectLevel FindNextLevel(int island, int level)
    {
        // Steps forward, wrapping after level 8 to level 1 of the next island, so island 2 level 8
        // gives island 3 level 1.
        level++;
        if (level > 8)
        {
            // Non-premium games with ShowBuyWall set, and demo builds, never cross to the next
            // island and get level 8 of the same island instead.
            if ((!GameDatabase.Instance.IsGamePremium && Config.GetBool("ShowBuyWall", false).Value) || ApplicationState.IsDemoBuild)
            {
                return FindSelectLevel(island, 8);
            }
            island++;
            if (island >= maxIslands)
            {
                island = maxIslands - 1;
                level = 8;
            }
            else
            {
                level = 1;
            }
        }
        return FindSelectLevel(island, level);
    }

    /// <summary>
    /// Localizes and finds a selectable level from the in game instances
    /// </summary>
    /// <param name="island">island to find (as 1 based)</param>
    /// <param name="level">level to find (as 1 based)</param>
    /// <returns>null or the found selectable level</returns>
    public SelectLevel FindSelectLevel(int island, int level)
    {
        // Fills the cache on first use; later calls reuse it, and Start refreshes it.
        if (levelsInGame == null)
        {
            levelsInGame = (SelectLevel[])FindObjectsOfType(typeof(SelectLevel));
            if (levelsInGame == null)
            {
                return null;
            }
        }
        for (int i = 0; i < levelsInGame.Length; ++i)
        {
            // Returns the first match; numbers are one-based, so island 0 finds nothing unless a
            // SelectLevel is numbered 0.
            if (levelsInGame[i].LevelNumber == level && levelsInGame[i].IslandNumber == island)
            {
                return levelsInGame[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Selects the level to the right
    /// </summary>
    public void MoveIslandNext()
    {
        // Demo builds stop at level 8 of the first island (indices 0 and 7) or anywhere on later
        // islands: the buy wall flag is set, unused assets are released and the DemoWall scene
        // loads instead of moving.
        if (ApplicationState.IsDemoBuild)
        {
            if ((currentIsland == 0 && currentLevel == 7) || currentIsland > 0)
            {
                GameDatabase.Instance.IsShowBuyWall = true;

                Resources.UnloadUnusedAssets();
                Application.LoadLevel("DemoWall");
                return;
            }
        }

        // Same gate for non-premium games with the ShowBuyWall config on, loading BuyWall; a demo
        // build that matched above has already returned.
        if ((!GameDatabase.Instance.IsGamePremium && Config.GetBool("ShowBuyWall", false).Value))
        {
            if ((currentIsland == 0 && currentLevel == 7) || currentIsland > 0)
            {
                GameDatabase.Instance.IsShowBuyWall = true;

                Resources.UnloadUnusedAssets();
                Application.LoadLevel("BuyWall");
                return;
            }
        }

		// Advances only when the selected level is complete or god mode is on; otherwise the
		// selection stays and is saved again below.
		if (GameDatabase.Instance.UserDB.GetBoolValue(GameDatabase.GetLevelCompleteString(currentIsland + 1, currentLevel + 1), false) ||
			UserPreferences.Instance.GodMode)
		{
			CurrentLevel = FindNextLevel(currentIsland + 1, currentLevel + 1);
		}
        // Persists the selection under the lastIsland and lastLevel keys so Start restores it next
        // time; this runs whether or not the selection changed.
        GameDatabase.Instance.UserDB.SetIntValue(lastIsland, CurrentLevel.IslandNumber);
        GameDatabase.Instance.UserDB.SetIntValue(lastLevel, CurrentLevel.LevelNumber);
        GameDatabase.Instance.Save(false);
    }

    /// <summary>
    /// Selects the level to the left
    /// </summary>
    public void MoveIslandPrevious()
    {
        // Unlike MoveIslandNext there is no completion check; when the lookup returns null the
        // setter keeps the current selection, which is then saved again.
        CurrentLevel = FindPrevLevel(currentIsland + 1, currentLevel + 1);
        GameDatabase.Instance.UserDB.SetIntValue(lastIsland, CurrentLevel.IslandNumber);
        GameDatabase.Instance.UserDB.SetIntValue(lastLevel, CurrentLevel.LevelNumber);
        GameDatabase.Instance.Save(false);
    }

    /// <summary>
    /// Called to launch the currently selected level
    /// </summary>
	public void PlayLevel()
	{
        // Nothing loads until Start or FinishInitialize has found the levels database; otherwise
        // only an error is logged.
        if (dbLevels != null)
        {
            Utils.Log("Requesting to load new level");
            Utils.Assert(currentLevelSelection != null, "The currently selected level is null");
            Utils.Assert(dbLevels != null, "The currently selected level is null");

            Utils.Log("Requesting to load new Island: " + currentLevelSelection.IslandNumber);
            Utils.Log("Requesting to load new Level: " + currentLevelSelection.LevelNumber);
            // The level's entry is found as the islandN then levelM sub-databases, and its
            // physicalscenename value names the scene to load.
            Database dbIsland = dbLevels.GetSubDB("island" + currentLevelSelection.IslandNumber, false);
            Utils.Assert(dbIsland != null, "The currently selected island db is null");
            Database dbLevel = dbIsland.GetSubDB("level" + currentLevelSelection.LevelNumber, false);
            Utils.Assert(dbLevel != null, "Unable to locate database for level" + currentLevelSelection.LevelNumber);

            // GameState is set again so the loaded scene reads the chosen island and level.
            GameState.Instance.CurrentIsland = currentLevelSelection.IslandNumber;
            GameState.Instance.CurrentLevel = currentLevelSelection.LevelNumber;

            string scenename = dbLevel.GetStringValue("physicalscenename", string.Empty);
            Utils.Log("Requesting to load " + scenename);
            // The camera begins its load transition before LevelLoader is asked to load the scene.
            CinematicCamera.Instance.BeginLoadLevel();
            LevelLoader.Instance.LoadLevel(scenename, 0.5f);
            isLoading = true;
        }
        else
        {
            UnityEngine.Debug.LogError("DBLEVELS is null");
        }

	}

    /// <summary>
    /// Handles the ambient list
    /// </summary>
    void UpdateAmbientList()
    {
        // Keeps at most one ambience enabled: the entry at currentIsland if that index exists and
        // is non-null; every other non-null entry is disabled each frame.
        if (islandAmbientList == null) return;
 
        AudioAmbience current = null;
        if (islandAmbientList != null && currentIsland < islandAmbientList.Length)
        {
            current = islandAmbientList[currentIsland];
            if (current != null && !current.enabled)
            {
                current.enabled = true;
            }
        }
        // When currentIsland is past the end of the list, current stays null and this loop
        // disables every entry.
        for (int i = 0; i < islandAmbientList.Length; ++i)
        {
            if (islandAmbientList[i] == null)
            {
                // it is valid in this case to leave it null
                continue;
            }
            if (islandAmbientList[i] != current)
            {
                islandAmbientList[i].enabled = false;
            }
        }

    }

    /// <summary>
    /// Scheduled by FinishInitialize one second after the returning level's flag starts rising.
    /// </summary>
    void AutoMoveToNext()
    {
        MoveIslandNext();
    }

    /// <summary>
    /// Shows finished progress by giving each completed level's flag the material for its star
    /// count and raising it instantly.
    /// </summary>
    void RaiseAllFlags()
    {
        if (levelsInGame == null)
        {
            levelsInGame = (SelectLevel[])FindObjectsOfType(typeof(SelectLevel));
            if (levelsInGame == null)
            {
                return;
            }
        }
        for (int i = 0; i < levelsInGame.Length; ++i)
        {
            // The selected level is skipped; its flag is raised with animation by FinishInitialize.
            if (levelsInGame[i].LevelNumber == currentLevel + 1 && levelsInGame[i].IslandNumber == currentIsland + 1)
            {
                continue;
            }

            bool levelComplete = 
                GameDatabase.Instance.UserDB.GetBoolValue(GameDatabase.GetLevelCompleteString(levelsInGame[i].IslandNumber, levelsInGame[i].LevelNumber), false);
            if (levelComplete)
            {
                int levelFlag = 
                    GameDatabase.Instance.UserDB.GetIntValue(GameDatabase.GetLevelFlagString(levelsInGame[i].IslandNumber, levelsInGame[i].LevelNumber), 0);
                // Star counts 0 to 3 pick a material; any other value leaves the flag material
                // unchanged, but the flag is still raised.
                switch (levelFlag)
                {
                    case 0: levelsInGame[i].SetFlag(UncollectedFlag) ;break;
                    case 1: levelsInGame[i].SetFlag(OneStarFlag); break;
                    case 2: levelsInGame[i].SetFlag(TwoStarFlag); break;
                    case 3: levelsInGame[i].SetFlag(ThreeStarFlag); break;
                }
                levelsInGame[i].RaiseNow();
            }
        }
    }

    #region MonoBehaviour Members

    /// <summary>
    /// Runs 0.1 seconds after Start through GameState.AddEvent, repeating the database lookup and
    /// selection restore before raising flags.
    /// </summary>
    void FinishInitialize()
    {
        dbLevels = LevelDatabase.DB.GetSubDB("levels", false);

        if (dbLevels != null)
        {
            int island = GameDatabase.Instance.UserDB.GetIntValue(lastIsland, 1);
            int level = GameDatabase.Instance.UserDB.GetIntValue(lastLevel, 1);
            CurrentLevel = FindSelectLevel(island, level);
            CinematicCamera.Instance.CurrentLevel = CurrentLevel;
        }
        RaiseAllFlags();
        // Set when a level was just finished: the selected level's flag rises with animation, a
        // move to the next level is queued, and the flag is cleared so a later visit does not
        // repeat it.
        if (GameState.Instance.FinishLevelAndMove)
        {
            Debug.Log("Raising the flag for this level");
            Utils.Assert(CurrentLevel != null, "The current level is null ");
            if (CurrentLevel != null)
            {
                CurrentLevel.RaiseTheFlag();
            }
            GameState.Instance.AddEvent(1.0f, AutoMoveToNext);
            GameState.Instance.FinishLevelAndMove = false;
        }

    }

    /// <summary>
    /// Called at startup
    /// </summary>
    void Start()
    {
		GuiManager.Instance.InteractionMode = GuiManager.UIInteractionMode.UIInteraction;
        // The SelectLevel cache is rebuilt on each Start so it matches the loaded scene.
        levelsInGame = (SelectLevel[])FindObjectsOfType(typeof(SelectLevel));
        GameState.Instance.GameSpeed = 1f;
        dbLevels = LevelDatabase.DB.GetSubDB("levels", false);

        if (dbLevels != null)
        {
            // With nothing saved yet, both keys default to 1, selecting island 1 level 1.
            int island = GameDatabase.Instance.UserDB.GetIntValue(lastIsland, 1);
            int level = GameDatabase.Instance.UserDB.GetIntValue(lastLevel, 1);
            CurrentLevel = FindSelectLevel(island, level);
            CinematicCamera.Instance.CurrentLevel = CurrentLevel;
        }
        // The remaining setup is deferred 0.1 seconds to FinishInitialize.
        GameState.Instance.AddEvent(0.1f, FinishInitialize);
	}

	// Update is called once per frame
	void Update () 
	{
		UpdateAmbientList();
        // Escape pauses the editor through Debug.Break and, further down, also closes open
        // dialogs.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Debug.Break();
        }
        
        // Arrow visibility is recomputed every frame from CanMovePrev and CanMoveNext.
        if (leftArrow != null)
        {
            leftArrow.SetActive(CanMovePrev);
        }

        if (rightArrow != null)
        {
            rightArrow.SetActive(CanMoveNext);
        }
		
		// look for right/left key commands
        if (ControllerManager.Instance.Controller.IsButtonReleased(Controller.ButtonID.LB) ||
            Input.GetKeyUp(KeyCode.LeftBracket) ||
			Input.GetMouseButtonDown(4) ||
			Input.GetKeyUp(KeyCode.LeftArrow) ||
			Input.GetKeyUp(KeyCode.A))
		{
			// LB, left bracket, mouse button 4, left arrow or A move back, and the matching
			// right-hand inputs below move forward; the hover sound plays even when the move is
			// blocked.
			MoveIslandPrevious();
            SoundEffect.Instance.Play(SoundEffect.Effect.ButtonHover, 0.75f);
		}
        if (ControllerManager.Instance.Controller.IsButtonReleased(Controller.ButtonID.RB) ||
            Input.GetKeyUp(KeyCode.RightBracket) ||
			Input.GetMouseButtonDown(3) ||
			Input.GetKeyUp(KeyCode.RightArrow) || 
			Input.GetKeyUp(KeyCode.D))
		{
			MoveIslandNext();
            SoundEffect.Instance.Play(SoundEffect.Effect.ButtonHover, 0.75f);
		}
		
		// look for mouse drags
		if (UserPreferences.Instance.InputType == UserPreferences.InputStyle.RealTouch ||
			UserPreferences.Instance.InputType == UserPreferences.InputStyle.PCSimulatedTouch)
		{
			// The press records the drag origin; while the button is held, only horizontal
			// distance counts.
			if (Utils.IsMouseButtonDown())
			{
				touchStart = Input.mousePosition;
			}
			else if (Utils.IsMousePressed())
			{
				Vector3 diff = touchStart - Input.mousePosition;
				diff.y = 0;
				diff.z = 0;
				// A drag over 200 pixels steps once: moving the pointer right (negative diff.x)
				// selects the previous level, moving left the next, and the origin resets, so a
				// continuous 450 pixel drag steps twice.
				if (diff.magnitude > 200.0f)
				{
					if (diff.x < 0)
					{
						MoveIslandPrevious();
					}
					else
					{
						MoveIslandNext();
					}
					touchStart = Input.mousePosition;
				}
			}
		}
		
		// look for controller B button to close open dialogs
		if (ControllerManager.Instance.Controller.IsButtonReleased(Controller.ButtonID.B) ||
			Input.GetKeyUp(KeyCode.Escape))
		{
			if (DialogController.IsADialogOpen) 
			{
				DialogController.CloseAllDialogs();
			}
		}
	}
	
	#endregion
}
