using UnityEngine;

/// <summary>
/// This class handles all the data support for towers, from their position,
/// cost, damage, and range.  Also handles putting up UI when clicked on.
/// </summary>
[AddComponentMenu("SelviRo/In-Game/Tower/TowerBuilder")]
public class TowerBuilder : GuiObject
{
    /// <summary>
    /// Stays 0 unless set in the inspector; the TowerID property only reads it.
    /// </summary>
    public int towerID;
    public GameObject towerBuilder;
    public GameObject towerUpgrade;
    public Tower grouper;
    public Tower puffer;
    public Tower octopus;
    public Tower longnose;
    public Tower lionfish;

    public GameObject grouperHoverObject;
    public GameObject octopusHoverObject;
    public GameObject pufferHoverObject;
    public GameObject longnoseHoverObject;
    public GameObject lionfishHoverObject;

    public GameObject rangeFinderPrefab;

    [HideInInspector]
    public Tower currentTower;

    [HideInInspector]
    public GameObject currentContextUI;
    public GameObject currentHover;

    public bool showGizmosAlways = false;

    /// <summary>
    /// Static, so every builder in the scene shares one range indicator; OnHoverEnter moves it to a
    /// builder and OnHoverEnd parks it again.
    /// </summary>
    private static GameObject rangeDemo;

    public int HotKeyAssigned;
    public bool hasHotKey = false;
    public GameObject hotKeyStone;
    public Material hotKey1Material;
    public Material hotKey2Material;
    public Material hotKey3Material;
    public Material hotKey4Material;
    public Material hotKey5Material;
    public Material hotKey6Material;
    public Material hotKey7Material;
    public Material hotKey8Material;
    public Material hotKey9Material;
    public Material hotKey0Material;

    /// <summary>
    /// Parking spot for the shared range indicator, 1000 units below the map so it is off screen
    /// while no preview is shown.
    /// </summary>
    private Vector3 rangeDemoStagingPosition = new Vector3(0, -1000, 0);

    public Shader previewShader;

    /// <summary>
    /// The most recently tapped or selected builder; SelectObject(false) clears it again.
    /// </summary>
    private static TowerBuilder s_currentBuilder = null;

    public int TowerID
    {
        get
        { return towerID; }
    }

    public static TowerBuilder Current
    {
        get { return s_currentBuilder; }
        set { s_currentBuilder = value; }
    }

    /// <summary>
    /// As an onward input hook, we can think of doing things like
    /// showing button states or giving other feedback.  Things that
    /// draw the player into interacting with this.
    /// </summary>
    /// <param name="hit"></param>
    public override void OnInputEnter(ref RaycastHit hit)
    {
        // let the tutorial know on tower hover
        SelviroTutorial.Instance.TutorialComplete("c4");

        base.OnInputEnter(ref hit);
    }

    /// <summary>
    /// Respond to input?  Called when the mouse button comes up on this object.
    /// Would respond to a mouse tap, and then issues a command to the UI to
    /// throw up that object.
    /// </summary>
    /// <param name="releasedOverObject"></param>
    public override void OnInputRelease(bool releasedOverObject)
    {
        // Skip the tap when the release ends a navigation drag, so panning the map does not select
        // a builder.
        if (releasedOverObject && !InputHandler.Instance.IsNavigating)
        {
            // let the tutorial know on build-tower  
            SelviroTutorial.Instance.TutorialComplete("m4");
            SelviroTutorial.Instance.TutorialComplete("c5");
            SelviroTutorial.Instance.TutorialComplete("t4");
            Current = this;
            
            
            LevelState.Instance.SelectObject(this.gameObject);
            
            
            // when you press on one of these objects, move the boat next to it
            InputHandler.Instance.SnapToPosition(transform.position);
                                                    
        }
        
        base.OnInputRelease(releasedOverObject);
    }

    /// <summary>
    /// Indicate if we can build a given tower.  This checks funds.
    /// </summary>
    /// <param name="t"></param>
    /// <returns></returns>
    public bool CanBuildTower(Tower.TowerType t)
    {
        // Uses TowerCost, which prices the next stage of the current tower, so the same check
        // covers both a new build and an upgrade.
        if (Wallet.Instance.HasFunds(TowerCost(t)) == false)
            return false;
        return true;
    }

    /// <summary>
    /// Indicate if we can upgrade a tower.  This checks funds.
    /// </summary>
    /// <returns></returns>
    public bool CanUpgradeTower()
    {
        if (!currentTower)
            return false;

        // GreenSeas mode never allows upgrades; IsFinalStage reports true in that mode to match.
        if (GameState.Instance.CurrentPlayMode == GameState.PlayMode.GreenSeas)
            return false;

        // This is a funds check on the upgrade price: with a tower present, TowerCost returns the
        // cost of the stage after the current one.
        if (CanBuildTower(currentTower.TypeOfTower) == false)
            return false;
        if (currentTower.CanUpgrade() == false)
            return false;
        return true;
    }

    public bool IsFinalStage
    {
        get
        {
            if (!currentTower)
                return false;

            if (GameState.Instance.CurrentPlayMode == GameState.PlayMode.GreenSeas)
                return true;

            return currentTower.IsFinalStage;
        }
    }

    public bool UpgradeNeedsPurchasedCoins()
    {
        if (!currentTower)
            return false;

        if (GameState.Instance.CurrentPlayMode == GameState.PlayMode.GreenSeas)
            return false;

        // Compares in-game coins against the price of the store's current item, not against the
        // upgrade cost from TowerCost.
        return (Wallet.Instance.InGameCoins < GameCurrencyStore.Instance.CurrentItem.GetPrice);
    }

    /// <summary>
    /// Indicate if we can cast the special of a given tower.  This checks funds.
    /// </summary>
    /// <param name="t"></param>
    /// <param name="attackNumber"></param>
    /// <returns></returns>
    public bool CanCastSpecial(Tower.TowerType t, int attackNumber)
    {
        if (currentTower == null)
            return false;

        // Special attack N needs the tower to have reached at least stage N; a null stage skips
        // this check.
        if (currentTower.RealStage != null && currentTower.RealStage < attackNumber)
            return false;

        if (Wallet.Instance.HasFunds(SpecialAttackCost(t, attackNumber)) == false)
            return false;
        return true;
    }


    public void CreateTower(Tower.TowerType t)
    {
        Tower newTower = null;

        // built a new tower here.
        if (currentTower != null)
        {
            Debug.LogError("Attempted to build " + t + " when a tower is already registered at this location");
            return;
        }

        if (CanBuildTower(t) == false)
        {
            return;
        }


        switch (t)
        {
            case Tower.TowerType.Grouper:
                if (!grouper)
                {
                    Debug.LogError("Grouper not defined");
                    return;
                }
                newTower = grouper;
                SoundEffect.Instance.Play(Sfx.Effect.Build_Fish_Start);
                break;
            case Tower.TowerType.Octopus:
                if (
                    !octopus)
                {
                    Debug.LogError("Octopus not defined");
                    return;
                }
                newTower = octopus;
                SoundEffect.Instance.Play(Sfx.Effect.Build_Octopus_Start);
           
                break;
            case Tower.TowerType.Puffer:
                if (
                    !puffer)
                {
                    Debug.LogError("Puffer not defined");
                    return;
                }
                newTower = puffer;
                SoundEffect.Instance.Play(Sfx.Effect.Build_Fish_Start);

                break;
            case Tower.TowerType.Longnose:
                if (
                    !longnose)
                {
                    Debug.LogError("Longnose not defined");
                    return;
                }
                newTower = longnose;
                SoundEffect.Instance.Play(Sfx.Effect.Build_Fish_Start);

                break;
            case Tower.TowerType.Lionfish:
                if (
                    !lionfish)
                {
                    Debug.LogError("Lionfish not defined");
                    return;
                }
                newTower = lionfish;
                SoundEffect.Instance.Play(Sfx.Effect.Build_Fish_Start);

                break;

        }

        // A type that matches no case, such as None, leaves newTower null and ends here.
        if (!newTower)
        {
            Debug.LogError("Unknown tower type resulted in newTower == null");
            return;
        }

        // Calls the private CreateTower(Tower) overload, which does the instancing and
        // registration.
        CreateTower(newTower);
    }

    

    /// <summary>
    /// Return the cost of the given special attack of the tower.
    /// Uses built-in data rather so we never have to reference the prefab itself.
    /// </summary>
    /// <param name="t"></param>
    /// <param name="attackNumber"></param>
    /// <returns></returns>
    public int SpecialAttackCost(Tower.TowerType t, int attackNumber)
    {
        // God mode makes every special free, and CanCastSpecial and SpecialAttack then always pass
        // the funds check.
        if (UserPreferences.Instance.GodMode)
            return 0;

        Database towerType = GameState.Instance.TowerDB.GetSubDB(t.ToString());
        if (towerType == null)
        {
            Debug.LogError("Could not find a database for " + t.ToString());

            // Falls back to 300 when the sub-database is missing, the same default as a missing
            // key.
            return 300;
        }

        int retValue = towerType.GetIntValue("specialattackcost" + (attackNumber), 300);
        return retValue;
    }
    
        /// <summary>
    /// Return the cost of selling this tower.  Based on how upgraded it is.  Check the DB.
    /// </summary>
    /// <returns></returns>
    public int TowerSellbackPrice(Tower.TowerType t)
    {   
        if(currentTower == null)
        {
            return 0;
        }
        
        Database towerType = GameState.Instance.TowerDB.GetSubDB(t.ToString());
        if(towerType == null)
        {
            Debug.LogError("Could not find a database for " + t.ToString());
            return 0; 
        }
        
        // Keys are "sellback1" to "sellback3": stage 0 reads "sellback1", stage 2 reads
        // "sellback3". A null currentStage makes the string "sellback", which is expected to miss
        // and return 100.
        int retValue = towerType.GetIntValue("sellback" + (currentTower.currentStage + 1), 100);
        return retValue;
    }

    /// <summary>
    /// Return the cost of the tower, based on it's current level + 1 (so upgrade cost).
    /// Stage uses the integer level of the tower ranging from 0 to 2.
    /// </summary>
    /// <param name="t"></param>
    /// <returns></returns>
    public int TowerCost(Tower.TowerType t)
    {
        if (UserPreferences.Instance.GodMode)
            return 0;

        int stageIdx = 1;
        // With no tower the price is stage 1, the build cost; with a tower at stage 1 it becomes
        // "cost2", the upgrade cost.
        if (currentTower != null && currentTower.currentStage != null)
        {
            stageIdx = currentTower.currentStage.Value + 1;
        }

        // Unlike the other lookups, a missing sub-database is not checked here, so the call below
        // would throw.
        Database towerType = GameState.Instance.TowerDB.GetSubDB(t.ToString());
        // Keeps the key within "cost1" to "cost3"; a tower at stage 2 or more still reads "cost3".
        stageIdx = Mathf.Clamp(stageIdx, 1, 3);
        
        int retValue = towerType.GetIntValue("cost" + (stageIdx), 200);
        return retValue;
    }

    ///<summary>
    /// return the range of the given tower.  if optional upgrade is true, take
    /// the current tower type and increase it by 1, may be past final upgrade.
    /// Otherwise, return the current level.
    /// </summary>
    /// <param name="t"></param>
    /// <param name="upgrade"></param>
    public float TowerRange(Tower.TowerType t, bool upgrade = false)
    {
        int stageIdx = 1;
        if (currentTower != null)
        {
            // RealStage is read through .Value, so a tower whose RealStage is null throws here; no
            // tower reads stage 1.
            stageIdx = currentTower.RealStage.Value;
        }
        // asking to upgrade the current reading, not actually changing the tower
        if (upgrade)
        {
            // Preview of the next stage, capped at 3: stage 3 with upgrade still reads "range3".
            stageIdx = Mathf.Clamp(stageIdx + 1, 1, 3);
        }

        Database towerType = GameState.Instance.TowerDB.GetSubDB(t.ToString());
        // A missing key gives 2.0; a missing sub-database is not checked and would throw.
        float retValue = towerType.GetFloatValue("range" + (stageIdx), 2.0f);
        return retValue;
    }

    /// <summary>
    /// return the damage of the given tower.  if optional upgrade is true, take
    /// the current tower type and increase it by 1, may be past final upgrade.
    /// Otherwise, return the current level.
    /// </summary>
    /// <param name="t"></param>
    /// <param name="upgrade"></param>
    public int TowerDamage(Tower.TowerType t, bool upgrade = false)
    {
        Database towerType = GameState.Instance.TowerDB.GetSubDB(t.ToString());
        if(towerType == null)
        {
            Debug.LogError("Could not find a database for " + t.ToString());
            return 2; 
        }
        
        int stageIdx = 1;
        if (currentTower != null)
        {
            stageIdx = currentTower.RealStage.Value;
        }
        // asking to upgrade the current reading, not actually changing the tower
        if (upgrade)
        {
            stageIdx = Mathf.Clamp(stageIdx + 1, 1, 3);
        }


        // Keys "normalattackdamage1" to 3; the default is 2 when the key is missing.
        int retValue = towerType.GetIntValue("normalattackdamage" + (stageIdx), 2);
        return retValue;
    }

    public int TowerStage
    {
        get
        {
            if (currentTower == null)
                return 0;
            // Returns 0 when no tower is built, while the stat lookups treat an empty site as
            // stage 1.
            return currentTower.RealStage.Value;
        }
    }

    public Tower.TowerType TowerType
    {
        get
        {
            if (currentTower == null)
                return Tower.TowerType.None;
            return currentTower.TypeOfTower;
        }
    }

    public Tower CurrentTower
    {
        get { return currentTower; }
    }

    ///<summary>
    /// return the cool-down of the given tower.  if optional upgrade is true, take
    /// the current tower type and increase it by 1, may be past final upgrade.
    /// Otherwise, return the current level.
    /// </summary>
    /// <param name="t"></param>
    /// <param name="upgrade"></param>
    public int TowerCooldown(Tower.TowerType t, bool upgrade = false)
    {
        Database towerType = GameState.Instance.TowerDB.GetSubDB(t.ToString());
        if(towerType == null)
        {
            Debug.LogError("Could not find a database for " + t.ToString());
            return 2; 
        }
        int stageIdx = 1;
        if (currentTower != null)
        {
            stageIdx = currentTower.RealStage.Value;
        }
        // asking to upgrade the current reading, not actually changing the tower
        if (upgrade)
        {
            stageIdx = Mathf.Clamp(stageIdx + 1, 1, 3);
        }

        int retValue = towerType.GetIntValue("cooldown" + (stageIdx), 2);
        return retValue;
    }

    /// <summary>
    /// Indicate if the enemy is within the range of the current tower.
    /// </summary>
    /// <param name="en"></param>
    /// <returns></returns>
    public bool IsEnemyInRange(Enemy en)
    {
        float dist = (this.transform.position - en.transform.position).magnitude;
        // Requires currentTower; on an empty builder this dereferences null. The comparison is
        // strict, so an enemy exactly at the range is out.
        if (dist < TowerRange(currentTower.TypeOfTower))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Start upgrading the tower, only if it is really allowed.
    /// (Like, you have enough funds and a current tower this is attached to.)
    /// </summary>
    public void UpgradeTower()
    {
        Utils.Log("TowerBuilder::UpgradeTower");
        if (currentTower && CanUpgradeTower())
        {
            currentTower.StartUpgrading();
            // Clearing the selection closes the upgrade UI, so it cannot be pressed twice
            // mid-upgrade.
            LevelState.Instance.SelectObject(null);
        }
    }
    
    /// <summary>
    /// Set when a sale starts and only cleared from outside through IsSelling. While set, SellTower
    /// does nothing and selecting this builder only hides the context UI.
    /// </summary>
    bool selling = false;


    /// <summary>
    /// Start selling the tower
    /// </summary>
    public void SellTower()
    {
        if(selling)
        {
            return;
        }
        
        Utils.Log("Call TowerBuilder::SellTower");
        if (currentTower && currentTower.state != Tower.TowerState.Selling)
        {
            selling = true;
            
            // The count drops as soon as the sale starts, before the tower is gone, so
            // TowersBuiltRatio reflects it right away.
            LevelState.Instance.TowersBuilt--;
            
            currentTower.StartSelling();
            LevelState.Instance.SelectObject(null);
            // The map is told that passable areas changed once the tower starts leaving.
            MapNavigation.Instance.PassThroughListChange();

        }
        
    }

    public bool IsSelling
    {
        get { return selling; }
        set { selling = value; }
    }

    public void HideBuilder()
    {
        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        if (renderers != null)
            foreach (Renderer r in renderers)
                r.enabled = false;
    }

    public void ShowBuilder()
    {
        // An occupied site keeps its builder visuals hidden, so ending a hover on a built tower
        // does not reveal the pad.
        if (currentTower != null)
            return;

        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        if (renderers != null)
            foreach (Renderer r in renderers)
                r.enabled = true;
    }

    /// <summary>
    /// Select this object in the scene.
    /// </summary>
    /// <param name="sel"></param>
    public void SelectObject(bool sel)
    {
        // go from a "sold" to a "buildable" option at this point
        if (sel && selling)
        {
            UserInterface.Instance.HideContextUI();
            return;
        }


        
        // Only opens a menu when none is attached to this builder yet, so reselecting does not
        // stack windows.
        if (sel && !currentContextUI)
        {
            // create a window on selection
            UserInterface.Instance.HideContextUI(); // should unselect anything else...?

            Current = this;
            if (currentTower == null)
            {
                // Building is only offered while less than half the allowed towers are built;
                // Update uses the same threshold to lower empty pads in IntoTheDeep.
                if (LevelState.Instance.TowersBuiltRatio < 0.5f)
                {
                    UserInterface.Instance.ShowBuildUI();
                }
            }
            if (currentTower != null)
            {
                if (currentTower.state == Tower.TowerState.Ready)
                {
                    UserInterface.Instance.ShowUpgradeUI();
                }
                else 
                {
                    // A tower that is still building, upgrading or selling cannot be selected, so
                    // the selection is dropped.
                    LevelState.Instance.SelectObject(null);
                }

            }
        }
        // Deselecting tears down any menu and hover preview, and clears Current so later taps
        // start fresh.
        if (!sel && UserInterface.Instance.CurrentBuildContext != null)
        {
            UserInterface.Instance.HideContextUI();
            if (currentHover)
                OnHoverEnd();
            Current = null;
        }
    }

    /// <summary>
    /// Activate the special attack on this tower.
    /// </summary>
    /// <returns></returns>
    public bool SpecialAttack(int attackNumber)
    {
        if (!currentTower)
            return false;
        
        // Specials need a tower at stage 2 or higher; a null RealStage skips both stage checks.
        if(currentTower.RealStage != null && currentTower.RealStage < 2)
            return false;

        if (currentTower.RealStage != null && currentTower.RealStage < attackNumber)
            return false;

        // Only checks funds; paying, if any, happens inside Tower.SpecialAttack.
        if (Wallet.Instance.HasFunds(SpecialAttackCost(currentTower.TypeOfTower, attackNumber)) == false)
            return false;

        currentTower.SpecialAttack(attackNumber);
        LevelState.Instance.SelectObject(null);

        return true;
    }

    /// <summary>
    /// Generate preview visible towers when hovering.
    /// </summary>
    /// <param name="action"></param>
    public void OnHoverEnter(GamePushButton.ButtonAction action)
    {
        // Only one preview exists per builder; the old one is destroyed before another is made.
        if (currentHover)
            Destroy(currentHover);
        // 1 is the indicator size when the action creates nothing.
        float range = 1f;

        GameObject gameObj = null;
        switch (action)
        {
            case GamePushButton.ButtonAction.CreateGrouper:
                if (grouperHoverObject)
                {
                    gameObj = Instantiate(grouperHoverObject, this.transform.position, Quaternion.identity) as GameObject;
                    // TowerRange here uses currentTower's stage if one exists, otherwise stage 1.
                    range = TowerRange(Tower.TowerType.Grouper);
                }
                break;
            case GamePushButton.ButtonAction.CreateOctopus:
                if (octopusHoverObject)
                {
                    gameObj = Instantiate(octopusHoverObject, this.transform.position, Quaternion.identity) as GameObject;
                    range = TowerRange(Tower.TowerType.Octopus);
                }
                break;

            case GamePushButton.ButtonAction.CreatePuffer:
                if (pufferHoverObject)
                {
                    gameObj = Instantiate(pufferHoverObject, this.transform.position, Quaternion.identity) as GameObject;
                    range = TowerRange(Tower.TowerType.Puffer);
                }
                break;
            case GamePushButton.ButtonAction.CreateLongnose:
                if (longnoseHoverObject)
                {
                    gameObj = Instantiate(longnoseHoverObject, this.transform.position, Quaternion.identity) as GameObject;
                    range = TowerRange(Tower.TowerType.Longnose);
                }
                break;
            case GamePushButton.ButtonAction.CreateLionfish:
                if (lionfishHoverObject)
                {
                    gameObj = Instantiate(lionfishHoverObject, this.transform.position, Quaternion.identity) as GameObject;
                    range = TowerRange(Tower.TowerType.Lionfish);
                }
                break;
        }

        if (gameObj)
        {
            HideBuilder();

            // A bare parent holds the preview so it takes this builder's position and rotation,
            // and destroying the parent removes the whole preview.
            currentHover = new GameObject();
            currentHover.name = "Current selected tower";
            currentHover.transform.position = this.transform.position;
            currentHover.transform.rotation = this.transform.rotation;
            gameObj.transform.parent = currentHover.transform;
            gameObj.transform.localPosition = Vector3.zero;
            gameObj.transform.localRotation = Quaternion.identity;

            // replace the shaders so the preview is tinted
            ShaderReplace(gameObj);

            // Not every preview has an "idle1" clip; the check avoids playing a missing one.
            if (gameObj.animation["idle1"] != null)
                gameObj.animation.Play("idle1");
            Vector3 pos = this.transform.position;
            // The range projector sits 10 units above the site and projects down onto it.
            pos.y += 10f;

            if (rangeDemo)
            {
                Projector p = rangeDemo.GetComponent(typeof(Projector)) as Projector;
                if (p)
                {
                    p.isOrthoGraphic = true;
                    // An orthographic projector with size equal to the range draws a circle of
                    // that radius on the ground.
                    p.orthographicSize = range;
                }

                rangeDemo.transform.position = pos;
            }

        }
        else
        {
            // With no preview and no built tower there is no range to show, so the indicator stays
            // where it is.
            if (CurrentTower == null) return;
            Vector3 pos = this.transform.position;
            pos.y += 10f;
            if (rangeDemo)
            {
                Projector p = rangeDemo.GetComponent(typeof(Projector)) as Projector;
                if (p)
                {
                    p.isOrthoGraphic = true;
                    p.orthographicSize = TowerRange(currentTower.TypeOfTower);
                }

                rangeDemo.transform.position = pos;
            }
        }

    }

    private void ShaderReplace(GameObject obj)
    {
        Renderer[] renderers = obj.GetComponentsInChildren<Renderer>();
        if (renderers != null)
            foreach (Renderer r in renderers)
            {
                r.material.shader = previewShader;
                // Cyan at 70% alpha marks the preview; accessing .material gives each renderer its
                // own material copy.
                r.material.color = new Color(0, 1, 1, 0.7f);
            }

        // SkinnedMeshRenderer is a Renderer, so the loop above already covered these; this pass
        // repeats the same settings.
        SkinnedMeshRenderer[] skins = obj.GetComponentsInChildren<SkinnedMeshRenderer>();
        if (skins != null)
            foreach (SkinnedMeshRenderer r in skins)
            {
                r.material.shader = previewShader;
                r.material.color = new Color(0, 1, 1, 0.7f);
            }


    }

    /// <summary>
    /// Retire the tower preview hover.
    /// </summary>
    public void OnHoverEnd()
    {
        if (currentHover)
        {
            Destroy(currentHover);
            ShowBuilder();
        }

        if (rangeDemo)
            rangeDemo.transform.position = rangeDemoStagingPosition;
    }

    /// <summary>
    /// Make the returned tower object current.
    /// </summary>
    /// <param name="tower"></param>
    private void CreateTower(Tower tower)
    {
        if (currentHover)
        {
            // Assumes rangeDemo exists; Start creates it before any hover can happen.
            rangeDemo.transform.position = rangeDemoStagingPosition;
            Destroy(currentHover);
        }
        // well, how does this instance work? does it attach itself to the game object so that
        // current points to itself?  Seems like that's how it would have to work...check > yup.
        GameObject newTower = Instantiate(tower.gameObject,
            this.transform.position,
            this.transform.rotation) as GameObject;

        // The spawned tower becomes this builder's tower; StartBuilding passes the builder back to
        // it.
        currentTower = newTower.GetComponent<Tower>();
        if (currentTower)
        {
            HideBuilder();
            currentTower.StartBuilding(this);
            
            LevelState.Instance.TowersBuilt++;
            // The first tower placed starts the game if it has not started yet.
            if(!LevelState.Instance.IsGameStarted)
            {
                LevelState.Instance.StartGame();
            }

            LevelState.Instance.SelectObject(null);
            // The upgrade effect plays 5.3 seconds after the build starts.
            LevelState.Instance.AddEvent(
                5.3f,
                currentTower.PlayUpgradeEffect);
        }

        MapNavigation.Instance.PassThroughListChange();
    }
    
    public void SetHotKeyState(bool state, int index)
    {
        // Moving an existing hotkey to a new index frees the old slot in LevelState before the
        // index is overwritten.
        if(hasHotKey == state && state == true)
        {
            if(index != HotKeyAssigned)
                LevelState.Instance.AssignHotKey(HotKeyAssigned, null);
        }
        
        hasHotKey = state;
        HotKeyAssigned = index;
    } 

    private void Start()
    {
        // Reuses the scene's RangeFinder when one exists; otherwise the first builder to start
        // makes one from the prefab and the rest share it.
        if (!rangeDemo && RangeFinder.Instance != null)
            rangeDemo = RangeFinder.Instance.gameObject;

        if (previewShader == null)
        {
            previewShader = Shader.Find("Mobile/Diffuse Grayscale");
        }

        if (!rangeDemo)
        {
            rangeDemo = (GameObject)Instantiate(rangeFinderPrefab);
        }

        rangeDemo.transform.position = rangeDemoStagingPosition;

        if (hasHotKey)
        {
            LevelState.Instance.AssignHotKey(HotKeyAssigned, this);
        }


        // now inherit the position of the "floor" of the entire environment.
        // assumes the node has already been created for starters, so a tower
        // builder needs to be one of the entirety nodes.  if it isn't, you
        // have to call down to instantiate and give the level information about
        // the bounding box so that it can forecast down to this object, probably
        // at level creation.
        Vector3 upCheck = this.transform.position;
        // Casts down from y = 100 so the hit distance converts to ground height: a hit 95 units
        // down means ground at y = 5.
        upCheck.y = 100;
        RaycastHit[] cTest = Physics.RaycastAll(upCheck, Vector3.down);
        if (cTest != null)
        {
            // Starts at the lowest float so the highest surface hit wins; if every hit is skipped,
            // the builder is moved to float.MinValue.
            upCheck.y = float.MinValue;
            foreach (RaycastHit h in cTest)
            {
                // gah this is a hack because of all the triggers in the file...erg
                TowerBuilder outTB = h.collider.gameObject.GetComponent<TowerBuilder>();
                // Other builders' colliders lie in the same column and are skipped so they do not
                // count as ground.
                if (outTB != null)
                {
                    continue;
                }

                // hit the ground node...caution, belt & suspenders
                float xyDist = 100.0f - h.distance;
                upCheck.y = Mathf.Max(upCheck.y, xyDist);
            }

            // now move the collider up or down, but keep it floored at a minimum
            this.transform.position = upCheck;
        }

        // The snapped height is saved as the top of the raise and lower motion in Update.
        towerPosition = this.transform.position;
        towerY = towerPosition.y;
    }

    private Vector3 towerPosition;
    private float towerY = 0;

    private void Update()
    {
        if(currentTower == null)
        {
            if(GameState.Instance.CurrentPlayMode == GameState.PlayMode.IntoTheDeep)
            {
                if(LevelState.Instance.TowersBuiltRatio >= 0.5f)
                {
                    // In IntoTheDeep an empty pad sinks at 1 unit per second once half the towers
                    // are built and rises back otherwise, staying within 2 units below its start.
                    towerY -= Time.deltaTime;    
                }
                else
                {
                    towerY += Time.deltaTime;
                }
            
                towerY = Mathf.Clamp(towerY, towerPosition.y - 2.0f, towerPosition.y);
            
                Vector3 towerSet = towerPosition;
                towerSet.y = towerY;
            
                this.transform.position = towerSet;
            }
        }
        
        if(UserPreferences.Instance.InputType == UserPreferences.InputStyle.Controller
           || UserPreferences.Instance.InputType == UserPreferences.InputStyle.Undefined)
        {
            // Hotkey markers are hidden for controller and automatic input, where number keys do
            // not apply.
            hotKeyStone.renderer.enabled = false;    
        }
        else
        {
            hotKeyStone.renderer.enabled = hasHotKey;
            
            // Indexes 0 to 9 pick a marker material; any other value leaves the last material in
            // place.
            switch(HotKeyAssigned)
            {
                    case 0:
                        hotKeyStone.renderer.sharedMaterial = hotKey0Material;;
                        break;
                    case 1:
                        hotKeyStone.renderer.sharedMaterial = hotKey1Material;
                        break;
                    case 2:
                        hotKeyStone.renderer.sharedMaterial = hotKey2Material;
                        break;
                    case 3:
                        hotKeyStone.renderer.sharedMaterial = hotKey3Material;
                        break;
                    case 4:
                        hotKeyStone.renderer.sharedMaterial = hotKey4Material;
                        break;
                    case 5:
                        hotKeyStone.renderer.sharedMaterial = hotKey5Material;
                        break;
                    case 6:
                        hotKeyStone.renderer.sharedMaterial = hotKey6Material;
                        break;
                    case 7:
                        hotKeyStone.renderer.sharedMaterial = hotKey7Material;
                        break;
                    case 8:
                        hotKeyStone.renderer.sharedMaterial = hotKey8Material;
                        break;
                    case 9:
                        hotKeyStone.renderer.sharedMaterial = hotKey9Material;
                        break;
            }    
                                    
        }                                 
 
    }

    /// <summary>
    /// Gizmos
    /// </summary>
    private void DrawGiz()
    {
        Gizmos.color = Color.red;
        Gizmos.matrix = transform.localToWorldMatrix;
        Vector3 center = -Vector3.forward * 4;
        Vector3 size = -Vector3.forward * 6 + Vector3.one;
        Gizmos.DrawWireCube(center, size);

        Gizmos.DrawWireSphere(Vector3.zero, 7f);

        // Temporary transform used only to build gizmo matrices; it is destroyed before returning
        // so no object is left in the scene.
        GameObject blob = new GameObject();
        Transform t = blob.transform;
        t.parent = transform;
        t.localPosition = new Vector3(4.5f, 6.5f, -24.76f);
        t.localRotation = Quaternion.Euler(new Vector3(5.66f, 358.38f, 1.43f));
        t.localScale = new Vector3(5f, 2.91f, 58f);
        Gizmos.color = Color.blue;
        Gizmos.matrix = t.localToWorldMatrix;
        Gizmos.DrawWireCube(Vector3.zero, Vector3.one);

        t.parent = transform;
        t.localPosition = new Vector3(-7.08f, 6f, 24.69f);
        t.localRotation = Quaternion.Euler(new Vector3(354.38f, 351.81f, 0.09f));
        t.localScale = new Vector3(5f, 2.91f, 58f);
        Gizmos.color = Color.yellow;
        Gizmos.matrix = t.localToWorldMatrix;
        Gizmos.DrawWireCube(Vector3.zero, Vector3.one);

        DestroyImmediate(blob);

        // if we have a current tower, find the nearest enemy for a climpse
        if (currentTower != null)
        {
            Enemy nearestEnemy = EnemyController.Instance.GetNearestEnemy(currentTower);
            if (nearestEnemy != null)
            {
                Gizmos.color = Color.cyan;
                Gizmos.DrawLine(nearestEnemy.transform.position, this.transform.position);
            }
        }
    }

    private void OnDrawGizmosSelected()
    {
        // showGizmosAlways chooses between the two callbacks so the gizmos are drawn exactly once,
        // either always or only while selected.
        if (showGizmosAlways)
            return;
        DrawGiz();
    }

    private void OnDrawGizmos()
    {
        if (!showGizmosAlways)
            return;
        DrawGiz();
    }
}
