/*
 * Runs the build, upgrade and sell life cycle of a tower that sits on a build slot; concrete
 * subclasses supply the tower kind and its attacks. StartBuilding moves currentStage to the next
 * stage, instantiates that stage's prefab as a child, plays its build clip and schedules
 * TowerBuilt through LevelState's timed events so the tower becomes Ready. StartUpgrading plays a
 * pre-upgrade clip, then schedules StartBuilding and a sound. StartSelling schedules
 * FinishSelling, which hands the slot back to the TowerBuilder and destroys the tower. Targeting
 * reads enemyList, which UpdateEnemyTracking fills.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[AddComponentMenu("SelviRo/Tower/Tower")]
public abstract class Tower : MonoBehaviour {
	
	/// <summary>
	/// Names of the fish child transforms for stages 0, 1 and 2; FindSpecialTransforms matches them
	/// without regard to case.
	/// </summary>
	public string fishObjectName1;
	public string fishObjectName2;
	public string fishObjectName3;
	
    public enum TowerState {
        Building,
        Selling,
        Upgrading,
        Ready,
        Attacking
	}

    /// <summary>
    /// CanUpgrade only allows an upgrade while this is Ready or Attacking, so upgrades are refused
    /// during Building, Upgrading and Selling.
    /// </summary>
    public TowerState state;

    [HideInInspector]
    public TowerBuilder towerBuilder;

	public Enemy currentEnemy = null;
    public Transform fish; // The fish animation object that we move about.

    [HideInInspector]
	public GameObject towerObject = null;

    /// <summary>
    /// Zero-based index into towerStages; null until the first stage is built, and it is only
    /// advanced once the next stage prefab is known to exist.
    /// </summary>
    [HideInInspector]
	public int? currentStage = null;
    public enum TowerType {
        None,
        Grouper,
        Puffer,
        Octopus,
        Longnose,
        Lionfish
    }

    public abstract TowerType TypeOfTower { get; }

    public enum TargetType {
        Nearest,
        Strongest,
        Weakest,
        Lead,
        Tail
    }

    [HideInInspector]
	public TargetType target = TargetType.Lead;
    public EnemyController.EnemySide pathSide = EnemyController.EnemySide.Other;

    /// <summary>
    /// Fallback build delay for when the stage has no build clip; otherwise it is replaced by the
    /// clip's playing time.
    /// </summary>
    private float buildTime = 7.0f;
    /// <summary>
    /// Also overwritten by StartUpgrading with the preUpgrade clip length, so a later sell without
    /// a sell clip waits that long instead.
    /// </summary>
    private float sellTime = 7.0f;

    /// <summary>
    /// One prefab per stage, indexed by currentStage; its length becomes the starting stage cap.
    /// </summary>
    public GameObject[] towerStages = new GameObject[3];
    /// <summary>
    /// Stage cap read by CanUpgrade and IsFinalStage; StartBuilding resets it to towerStages.Length
    /// and may lower it from level restrictions.
    /// </summary>
    private int maxStages = 3;

    /// <summary>
    /// Stays zero until StartBuilding reaches its end and asks the builder for this tower kind's
    /// range.
    /// </summary>
    private float range;
    protected List<Enemy> enemyList = null;
    int invalidCoinValue = 0;
	
    public int InvalidCoinValue {
        get {
            return invalidCoinValue;
        }
        set {
            invalidCoinValue = value;
        }
    }
	
	/// <summary>
	/// One-based stage number: currentStage 0 gives 1, and null stays null.
	/// </summary>
	public int? RealStage {
		get { 
			if (currentStage == null) {
				return null;
			}
			return currentStage + 1;
		}
	}
	
	/// <summary>
	/// With maxStages 3, currentStage 1 gives 2 &lt; 3 and is upgradable; currentStage 2 gives 3
	/// and is not; a null stage is never upgradable.
	/// </summary>
	public bool CanUpgrade() {
		// Be sure to only call when we want the tower to be upgradable!
		return (
			currentStage != null &&
			currentStage + 1 < maxStages && 
			(state == TowerState.Ready || state == TowerState.Attacking)
		);
	}
	public bool IsFinalStage {
		get {
			// We're at the last stage as defined by the Database...
			int? realStage = currentStage;
			// Lifted arithmetic keeps null as null, and the null check makes an unbuilt tower not
			// final. With maxStages 2 and currentStage 1, 2 >= 2 is final.
			realStage += 1; // adjust to 1 = stage 0 etc
			return (realStage != null && realStage >= maxStages);
		}
	}
	
    public float Range {
        get {
            return range;
        }
    }

    public void StartBuilding() {
        // Default the maxStages to the number of towers allowed in the inspector
        maxStages = towerStages.Length;
		
	    // Determine the number of stages we can buy based on the .db restrictions
        Database db = GameState.Instance.CurrentLevelDB;
        // Without a level database the method stops here: no stage is instantiated, no event is
        // scheduled and state is left unchanged.
        if (db == null) {
            return;
        }
        // Each flag defaults to true when absent. The first false flag among the base, 2 and 3
        // keys caps stages at 0, 1 or 2. For example, grouper true and grouper2 false give
        // maxStages 1, so CanUpgrade is false once stage 0 exists. The stage creation below checks
        // only towerStages, not this cap.
        Database restrictionDB = db.GetSubDB("restrictions", false);
        if (restrictionDB != null) {
            switch (TypeOfTower) {
                case TowerType.Grouper:
                    if (!restrictionDB.GetBoolValue("grouper", true)) {
                        maxStages = 0;
                    } else if (!restrictionDB.GetBoolValue("grouper2", true)) {
                        maxStages = 1;
                    } else if (!restrictionDB.GetBoolValue("grouper3", true)) {
                        maxStages = 2;
                    }
                    break;
                case TowerType.Octopus:
                    if (!restrictionDB.GetBoolValue("octopus", true)) {
                        maxStages = 0;
                    } else if (!restrictionDB.GetBoolValue("octopus2", true)) {
                        maxStages = 1;
                    } else if (!restrictionDB.GetBoolValue("octopus3", true)) {
                        maxStages = 2;
                    }
                    break;
                case TowerType.Lionfish:
                    if (!restrictionDB.GetBoolValue("lionfish", true)) {
                        maxStages = 0;
                    } else if (!restrictionDB.GetBoolValue("lionfish2", true)) {
                        maxStages = 1;
                    } else if (!restrictionDB.GetBoolValue("lionfish3", true)) {
                        maxStages = 2;
                    }
                    break;
                case TowerType.Longnose:
                    if (!restrictionDB.GetBoolValue("longnose", true)) {
                        maxStages = 0;
                    } else if (!restrictionDB.GetBoolValue("longnose2", true)) {
                        maxStages = 1;
                    } else if (!restrictionDB.GetBoolValue("longnose3", true)) {
                        maxStages = 2;
                    }
                    break;
                case TowerType.Puffer:
                    if (!restrictionDB.GetBoolValue("puffer", true)) {
                        maxStages = 0;
                    } else if (!restrictionDB.GetBoolValue("puffer2", true)) {
                        maxStages = 1;
                    } else if (!restrictionDB.GetBoolValue("puffer3", true)) {
                        maxStages = 2;
                    }
                    break;
            }
        }
        
		// Initialize the tower upgrade state
        int nextStage = (currentStage != null) ? (int)currentStage + 1 : 0;

        // Guards against indexing past towerStages or building an empty slot. currentStage is
        // only advanced once the next stage is known to exist.
        if ((nextStage >= towerStages.Length) || (towerStages[nextStage] == null)) {
            Debug.LogError("Either we're at our max level upgrade or this upgrade level is not defined.");
            // When an upgrade runs out of stages, the current fish is re-found and TowerBuilt runs
            // at once, so the tower goes back to Ready instead of staying in Upgrading.
            if (towerObject != null) {
                FindSpecialTransforms();
                TowerBuilt();
            }
            return;
        }
        currentStage = nextStage;

        state = TowerState.Building;
		
        // We need to destroy the towerObject if it's already been built in previous tier...
        if (towerObject != null) {
            Destroy(towerObject);
        }
		
		// Create the tower
        towerObject = Instantiate(towerStages[(int)currentStage], gameObject.transform.position, gameObject.transform.rotation) as GameObject;

        // Check to be sure that the tower object got created.
        if (towerObject) {
            // Parenting and zeroing the local transform puts the stage exactly on the slot and
            // makes it move with it.
            towerObject.transform.parent = gameObject.transform;
            towerObject.transform.localPosition = Vector3.zero;
            towerObject.transform.localRotation = Quaternion.identity;

            // Uses the legacy Animation component. Without a build clip, buildTime keeps its last
            // value.
            if (towerObject.animation != null && towerObject.animation["build"] != null) {
                float animationSpeedMultiplier = 1.0f;

                if (TypeOfTower == TowerType.Grouper) {
                    animationSpeedMultiplier = (2.0f / 3.0f); // 2 second clip is done in 3 seconds.
                }

                towerObject.animation["build"].speed = animationSpeedMultiplier;
                towerObject.animation.Play("build");
                // Playing time is the clip length divided by speed: a 2 second Grouper clip at 2/3
                // speed gives 3 seconds, and other kinds keep speed 1.
                buildTime = towerObject.animation["build"].length / animationSpeedMultiplier;
            }
        }
        else {
            Debug.LogError("Unable to create the towerObject.");
        }

        // Destroy takes effect after the current frame, so the old stage's children may still be
        // present here; the stage test inside FindSpecialTransforms keeps the old fish name from
        // matching as long as the names differ per stage.
        FindSpecialTransforms();

        // When the tower is built change the state to ready.
        LevelState.Instance.AddEvent(buildTime, (new Action(TowerBuilt)));
        // Needs towerBuilder to be set, which the StartBuilding(TowerBuilder) overload does first.
        range = towerBuilder.TowerRange(this.TypeOfTower, false);
    }

    /// <summary>
    /// normalVec points from the tower to the enemy. A threshold of -0.34 accepts enemies within
    /// about 110 degrees of forward, since cos 110° ≈ -0.34.
    /// </summary>
    public bool IsEnemyInFrontOfTower(Enemy e) {
        // The offset includes height, so an enemy far above or below the tower pulls the dot
        // toward zero. An enemy directly behind gives -1 and is rejected.
        Vector3 normalVec = Vector3.Normalize(e.transform.position - this.transform.position);
        float dot = Vector3.Dot(normalVec, this.transform.forward);

        return dot > -0.34f; // adjust based on angle allowed for target.
    }

    /// <summary>
    /// Removing before adding keeps at most one entry per enemy when tracking is repeated, and
    /// moves a re-tracked enemy to the end of the list. With track false the enemy is only removed.
    /// </summary>
    public virtual void UpdateEnemyTracking(Enemy e, bool track) {
        if (enemyList == null) {
		  enemyList = new List<Enemy>();
        }

        bool removed = enemyList.Remove(e);
       
        if (track) {
            enemyList.Add(e);
        }
        
    }

    public virtual Enemy FindEnemy() {
        return FindLeadingEnemy();
    }

    /// <summary>
    /// Works in two passes. The first considers only enemies that carry eggs and are not already
    /// attacked, and keeps the one with the least DistanceToEndOfPath. If none qualify, the second
    /// pass drops the egg test. Ties keep the earlier list entry because the comparison is strict.
    /// For example, A without eggs at distance 5 and B with 2 eggs at distance 10 gives B. The
    /// result is null for a missing or empty list or when every enemy is attacked.
    /// </summary>
    public virtual Enemy FindLeadingEnemy() {
        if (enemyList == null) {
            return null;
        }

        Enemy firstEnemy = null;

        foreach (Enemy e in enemyList) {
            if (e.NumberOfEggs == 0) {
                continue;
            }
            if (e.IsAttacked) {
                continue;
            }

            if (firstEnemy != null) {
                if (firstEnemy.DistanceToEndOfPath > e.DistanceToEndOfPath) {
                    firstEnemy = e;
                }
            }
            else {
                firstEnemy = e;
            }
        }

        if (firstEnemy != null) {
            return firstEnemy;
        }

        // firstEnemy is still null here, so this pass starts fresh.
        foreach (Enemy e in enemyList) {
            if (e.IsAttacked) {
                continue;
            }

            if (firstEnemy != null) {
                if (firstEnemy.DistanceToEndOfPath > e.DistanceToEndOfPath) {
                    firstEnemy = e;
                }
            }
            else {
                firstEnemy = e;
            }
        }

        return firstEnemy;
    }

    public abstract void Attack();

    public abstract void SpecialAttack(int attackNumber);

    public virtual void StartSelling() {
        state = TowerState.Selling;

        if (towerObject && towerObject.animation != null && towerObject.animation["sell"] != null) {
            towerObject.animation.CrossFade("sell");
            // ClampForever holds the sell clip's last frame until FinishSelling destroys the
            // tower.
            towerObject.animation.wrapMode = WrapMode.ClampForever;
            sellTime = towerObject.animation["sell"].length;
        }

        LevelState.Instance.AddEvent(sellTime, (new Action(FinishSelling)));
    }

    /// <summary>
    /// Clears the builder's link and shows the builder again before destroying. Destroy is
    /// deferred, so the state assignment after it still runs.
    /// </summary>
    public void FinishSelling() {
        towerBuilder.currentTower = null;
        towerBuilder.ShowBuilder();
        towerBuilder.IsSelling = false;

        UnityEngine.Object.Destroy(gameObject);
        state = TowerState.Ready;
    }

    /// <summary>
    /// Octopus has its own completion sound; every other kind, including the default, plays
    /// Build_Fish_Done.
    /// </summary>
    public void PlayUpgradeEffect() {
        switch (TypeOfTower) {
            case TowerType.Grouper:
                SoundEffect.Instance.Play(Sfx.Effect.Build_Fish_Done, 1.0f, AudioManager.AudioPriority.Normal);
                break;
            case TowerType.Puffer:
                SoundEffect.Instance.Play(Sfx.Effect.Build_Fish_Done, 1.0f, AudioManager.AudioPriority.Normal);
                break;
            case TowerType.Octopus:
                SoundEffect.Instance.Play(Sfx.Effect.Build_Octopus_Done, 1.0f, AudioManager.AudioPriority.Normal);
                break;
            case TowerType.Longnose:
                SoundEffect.Instance.Play(Sfx.Effect.Build_Fish_Done, 1.0f, AudioManager.AudioPriority.Normal);
                break;
            case TowerType.Lionfish:
                SoundEffect.Instance.Play(Sfx.Effect.Build_Fish_Done, 1.0f, AudioManager.AudioPriority.Normal);
                break;
            default:
                SoundEffect.Instance.Play(Sfx.Effect.Build_Fish_Done, 1.0f, AudioManager.AudioPriority.Normal);
                break;
        }
    }

    public void StartBuilding(TowerBuilder builder) {
        // Set before StartBuilding because StartBuilding reads towerBuilder for the range.
        towerBuilder = builder;

        StartBuilding();
    }

    /// <summary>
    /// Builds the next stage and makes it Ready at once. The TowerBuilt event that StartBuilding
    /// schedules still fires later, so TowerBuilt runs a second time.
    /// </summary>
    public void RestoreUpgrade() {
        ClearSpecialTransforms();
        state = TowerState.Upgrading;
       
        StartBuilding();
        TowerBuilt();
    }

    /// <summary>
    /// There is no CanUpgrade check here. If no stage remains, StartBuilding's bounds check ends
    /// the upgrade in Ready.
    /// </summary>
    public virtual void StartUpgrading() {
        ClearSpecialTransforms();
        state = TowerState.Upgrading;

        if (towerObject && towerObject.animation != null && towerObject.animation["preUpgrade"] != null) {
            towerObject.animation.CrossFade("preUpgrade");
            // The clip speed follows the game speed, but the delay below uses the unscaled clip
            // length.
            towerObject.animation["preUpgrade"].speed = GameState.Instance.GameSpeed;
            towerObject.animation.wrapMode = WrapMode.ClampForever;
            sellTime = towerObject.animation["preUpgrade"].length;
        }

        switch (TypeOfTower) {
            case TowerType.Grouper:
                SoundEffect.Instance.Play(Sfx.Effect.Build_Fish_Start, 1.0f, AudioManager.AudioPriority.Normal);
                break;
            case TowerType.Puffer:
                SoundEffect.Instance.Play(Sfx.Effect.Build_Fish_Start, 1.0f, AudioManager.AudioPriority.Normal);
                break;
            case TowerType.Octopus:
                SoundEffect.Instance.Play(Sfx.Effect.Build_Octopus_Start, 1.0f, AudioManager.AudioPriority.Normal);
                break;
            case TowerType.Longnose:
                SoundEffect.Instance.Play(Sfx.Effect.Build_Fish_Start, 1.0f, AudioManager.AudioPriority.Normal);
                break;
            case TowerType.Lionfish:
                SoundEffect.Instance.Play(Sfx.Effect.Build_Fish_Start, 1.0f, AudioManager.AudioPriority.Normal);
                break;
            default:
                SoundEffect.Instance.Play(Sfx.Effect.Build_Fish_Start, 1.0f, AudioManager.AudioPriority.Normal);
                break;
        }

        // For a 2 second preUpgrade clip, the next stage starts building at 2 seconds and the
        // completion sound plays at 7.3 seconds.
        LevelState.Instance.AddEvent(sellTime, (new Action(StartBuilding)));
        LevelState.Instance.AddEvent(sellTime+5.3f, (new Action(PlayUpgradeEffect)));
    }

    public virtual void TowerBuilt() {
        // Needs towerObject to exist. The idle1 clip is optional, but state becomes Ready either
        // way.
        if (towerObject.animation != null && towerObject.animation["idle1"] != null) {
            towerObject.animation.Stop();
            towerObject.animation.Play("idle1");
            towerObject.animation.wrapMode = WrapMode.Loop;
        }
        state = TowerState.Ready;
    }

    /// <summary>
    /// Dropping the fish reference keeps subclasses from animating the previous stage's fish while
    /// the stage is replaced.
    /// </summary>
    public virtual void ClearSpecialTransforms() {
        fish = null;
    }

    public virtual void FindSpecialTransforms() {
        // Searches active child transforms, including this one, and takes the first whose name
        // matches the current stage's fish name. If nothing matches, fish keeps its previous
        // value, which is null after ClearSpecialTransforms.
        foreach (Transform t in gameObject.GetComponentsInChildren(typeof(Transform))) {
            if (t.name.ToLower() == fishObjectName1.ToLower() && currentStage == 0) {
                fish = t;
                break;
            }
            if (t.name.ToLower() == fishObjectName2.ToLower() && currentStage == 1) {
                fish = t;
                break;
            }
            if (t.name.ToLower() == fishObjectName3.ToLower() && currentStage == 2) {
                fish = t;
                break;
            }
        }
    }
}
