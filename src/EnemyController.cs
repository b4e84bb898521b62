/*
 * Runs a level's enemy waves. At startup it reads the level database's "waveN" sub-databases and
 * their groups, and turns every planned enemy into a timed event on an EventList. Each frame,
 * Update advances that list's clock from LevelState.GameTicks and fires the due callbacks, which
 * emit enemies, advance the wave, start countdowns, play sounds and write checkpoints. Spawned
 * enemies are kept in the `enemies` linked list, which towers query for nearest, strongest, lead,
 * edible and area-damage targets. On the first Update, RestoreGame rebuilds enemies, towers, eggs
 * and coins from the level save database, if one exists, and drops the events that came before the
 * saved time.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lists this component under the given path in the editor's Add Component menu.
/// </summary>
[AddComponentMenu("SelviRo/In-Game/Enemy/EnemyController")]
public class EnemyController : MonoBehaviour {

    /// <summary>
    /// The numeric values matter. GetPrefabFromType uses them as indexes into enemyPrefabs, so the
    /// prefab array must follow this order. Checkpoints store members by name through ToString and
    /// restore them with Enum.Parse, so renaming a member breaks older saves.
    /// </summary>
    public enum enemyType {
        BoxCrab = 0,
        FiddlerCrab = 1,
        StripedCleanerShrimp = 2,
        BandedShrimp = 3,
        RockCrab = 4,
        DungeonessCrab = 5,
        RainbowCrab = 6,
        VioletEyeCrab = 7,
        SeaCucumberCrab = 8,
        HingeBeakShrimp = 9,
        YellowSpottedGuardCrab = 10,
        RedSpottedGuardCrab = 11,
        HarlequinShrimp = 12,
        CalicoLobster = 13,
        BullseyeLobster = 14,
        CaribbeanLobster = 15
    };

    // Enemy Prefabs
    public GameObject[] enemyPrefabs;
    public GameObject Shell;
    public GameObject GoldCoin;

    // Current running list of enemies
    public List enemies;

    /// <summary>
    /// Raised by one each time a NextWave event fires. It is written to checkpoints as "wave", and
    /// AllEnemiesDone compares it with maxWave.
    /// </summary>
    public int currentWave = 0;
    /// <summary>
    /// Number of consecutive "waveN" sub-databases, counted from wave1, as found by
    /// RegisterWaveCallbacks.
    /// </summary>
    public int maxWave = 0;

    /// <summary>
    /// Timeline of timed callbacks, built once in RegisterWaveCallbacks. It stays null until Start
    /// has run.
    /// </summary>
    private EventList eventList = null;
    /// <summary>
    /// Clock behind eventList. Update sets its ManualTime from game ticks instead of letting it
    /// read real time.
    /// </summary>
    private Timers.Elapsed eventTimer = null;
    /// <summary>
    /// Raised by one for every enemy handled by CrabEscape.
    /// </summary>
    private int numberCrabsEscaped = 0;
    private int objCount;
    /// <summary>
    /// Set only at the end of RestoreGame. RegisterWaveCallbacks checks it to skip emissions whose
    /// time is already past.
    /// </summary>
    private bool gameRestored = false;
    /// <summary>
    /// While true, ReachGoal leaves arriving enemies alive. RedirectPaths sets it and ResumePaths
    /// clears it.
    /// </summary>
    private bool redirecting = false;
    /// <summary>
    /// Instance IDs of eggs already taken off RemainingEggs. The same egg object is subtracted at
    /// most once, even if it shows up in more than one escaping enemy's list.
    /// </summary>
    private System.Collections.Generic.List<int> countedEggIDs;

    /// <summary>
    /// GetPathSide returns Other for null input, and Center is produced only by GetEnemySide.
    /// </summary>
    public enum EnemySide { Right, Left, Center, Other }

    /// <summary>
    /// Callback for the enumeration helpers. Returning false stops the walk early.
    /// </summary>
    public delegate bool EnemyEnumerator(Enemy e);

    /// <summary>
    /// Cached singleton. Start assigns it, and Instance fills it on demand.
    /// </summary>
    static EnemyController m_enemyController;

    /// <summary>
    /// Makes Update call RestoreGame on the first frame only. By then Start has built the event
    /// list and timer that RestoreGame offsets and purges.
    /// </summary>
    private bool checkRestore = true;

    /// <summary>
    /// Returns the cached controller. When it is unset or destroyed (Unity's bool test counts
    /// destroyed objects as false), it searches the scene again, and it returns null if no
    /// controller exists.
    /// </summary>
    public static EnemyController Instance {
        get {
            if (m_enemyController) {
                return m_enemyController;
            }

            m_enemyController = (EnemyController)FindObjectOfType(typeof(EnemyController));

            return m_enemyController;
        }
    }

    /// <summary>
    /// True once RestoreGame has read a level save to the end.
    /// </summary>
    public bool IsGameRestored {
        get {
            return gameRestored;
        }
    }

    /// <summary>
    /// When left empty in the inspector, Start fills it by a scene search. The array index is the
    /// emitter number used by wave data ("emitter") and by saved enemies (EmitterID).
    /// </summary>
    public EnemyEmitter[] emitterList; // for multiple emitters
    /// <summary>
    /// Level multipliers read from "speedscale" and "damagescale", both defaulting to 1. They are
    /// only exposed through the read-only properties below.
    /// </summary>
    private float speedScale = 1.0f;
    private float damageScale = 1.0f;
    public float LevelSpeedScale {
        get {
            return speedScale;
        }
    }

    public float LevelDamageScale {
        get {
            return damageScale;
        }
    }
    /// <summary>
    /// Multiplies each group's "count", truncated toward zero. For example, a count of 3 with
    /// emitMult 1.5 gives 4.5, which becomes 4.
    /// </summary>
    private float emitMult = 1.0f;

    /// <summary>
    /// Sets the singleton, fills and numbers the emitters, creates the tracked list and builds the
    /// wave timeline, in that order.
    /// </summary>
    void Start () {
        m_enemyController = this;

        // find emitter
        if (emitterList == null || emitterList.Length == 0) {
            // The indexes assigned next follow the order of this search, and saved EmitterID
            // values are looked up against that order.
            emitterList = (EnemyEmitter[])FindObjectsOfType(typeof(EnemyEmitter));
        }

        // assign unique id's to each emitter (used to save)
        for (int i = 0; i < emitterList.Length; i++) {
            // Emitter i gets index i, the same number that wave data and saves use to pick it.
            emitterList[i].emitterIndex = i;
        }

        // Linked list of TrackedEnemy wrappers. Its enumeration cursor lives on the list itself
        // (ResetEnumeration/NextEnumeration), so the query methods walk it one at a time.
        enemies = new List();
        // Cleared only by being recreated here, so IDs collect for the lifetime of this
        // controller.
        countedEggIDs = new System.Collections.Generic.List<int>();

        // Must come after emitterList is filled, because scheduling checks each group's emitter
        // index against it.
        RegisterWaveCallbacks();
    }

    /// <summary>
    /// Restores once, keeps the event clock in step with game ticks, starts it when the game starts
    /// and fires due events while playing.
    /// </summary>
    void Update () {
        if (checkRestore) {
            // Runs on the first frame, after Start has scheduled the events that RestoreGame then
            // offsets and purges.
            RestoreGame();
            checkRestore = false; // restore once
        }

        if (eventTimer != null) {
            // Events therefore fire against the level's tick count, not wall-clock time.
            eventTimer.ManualTime = LevelState.Instance.GameTicks;
        }

        // Starts the clock the first frame the level reports it has started. Switching to the
        // Manual source makes the timer read the ManualTime set above.
        if (LevelState.Instance.IsGameStarted && (!(eventTimer.IsTimerRunning))) {
            if (eventTimer != null) {
                eventTimer.Source = Timers.TimeSource.Manual;
                eventTimer.StartTimer();
            }
        }

        // run events
        if (LevelState.Instance.state == LevelState.State.Playing &&
            eventList != null) {
            // Events fire only in the Playing state, so they wait out any other state.
            eventList.ProcessEventList();
        }
    }

    /// <summary>
    /// True only when no events are left, the tracked list is empty and the wave count has been
    /// reached. The last scene search also catches Enemy objects that were never tracked.
    /// </summary>
    public bool AllEnemiesDone {
        get {
            if (eventList.IsEmpty &&
                enemies.Count == 0 &&
                currentWave >= maxWave) {
                return FindObjectsOfType(typeof(Enemy)).Length == 0;
            }
            return false;
        }
    }

    /// <summary>
    /// Handles an enemy that got away. It destroys the eggs it carries, subtracts the newly counted
    /// ones from RemainingEggs, notifies an EggPatch if the enemy carried any, counts the escape,
    /// then untracks and destroys the enemy. Example: two carried eggs, one already in
    /// countedEggIDs, lower RemainingEggs by 1.
    /// </summary>
    public void CrabEscape(Enemy enemy) {
        int eggCount = 0;

        foreach (GameObject egg in enemy.eggs) {
            // Eggs already destroyed elsewhere compare equal to null in Unity and are passed over.
            if (egg != null && egg.GetComponent<Egg>() != null) {

                // Only the first sighting of an egg counts toward the deduction, but every carried
                // egg is still destroyed below.
                if (!countedEggIDs.Contains(egg.GetInstanceID())) {
                    countedEggIDs.Add(egg.GetInstanceID());
                    eggCount++;
                }
                // Flags the egg first, because Destroy only takes effect at the end of the frame.
                egg.GetComponent<Egg>().pendingDestroy = true;
                Destroy(egg);
            }
        }
        // Tested before the Clear below. Null entries still count here, so any non-empty list
        // notifies.
        if (enemy.eggs.Count > 0) {
            // Notifies only the first EggPatch the scene search finds, and only when one exists.
            if (FindObjectOfType(typeof(EggPatch)) as EggPatch) {
                ((EggPatch)FindObjectOfType(typeof(EggPatch))).NotifyEscape();
            }
        }
        enemy.eggs.Clear();
        LevelState.Instance.RemainingEggs -= eggCount;
        numberCrabsEscaped++;

        // Untracked before being destroyed, so the list-based tower queries stop returning this
        // enemy.
        RemoveTrackedEnemy(enemy);

        Destroy(enemy.gameObject);
    }

    /// <summary>
    /// Case-insensitive match of a type name written as one word. For example, "RockCrab" becomes
    /// "rockcrab", which gives RockCrab. Any unmatched name falls back to StripedCleanerShrimp,
    /// including the "Shrimp" default that wave data gives for a missing type.
    /// </summary>
    public enemyType GetTypeFromString(string t) {
        switch (t.ToLower()) {
            case "boxcrab":
                return enemyType.BoxCrab;
            case "fiddlercrab":
                return enemyType.FiddlerCrab;
            case "stripedcleanershrimp":
                return enemyType.StripedCleanerShrimp;
            case "bandedshrimp":
                return enemyType.BandedShrimp;
            case "rockcrab":
                return enemyType.RockCrab;
            case "dungeonesscrab":
                return enemyType.DungeonessCrab;
            case "rainbowcrab":
                return enemyType.RainbowCrab;
            case "violeteyecrab":
                return enemyType.VioletEyeCrab;
            case "seacucumbercrab":
                return enemyType.SeaCucumberCrab;
            case "hingebeakshrimp":
                return enemyType.HingeBeakShrimp;
            case "yellowspottedguardcrab":
                return enemyType.YellowSpottedGuardCrab;
            case "redspottedguardcrab":
                return enemyType.RedSpottedGuardCrab;
            case "harlequinshrimp":
                return enemyType.HarlequinShrimp;
            case "calicolobster":
                return enemyType.CalicoLobster;
            case "bullseyelobster":
                return enemyType.BullseyeLobster;
            case "caribbeanlobster":
                return enemyType.CaribbeanLobster;
        }
        return enemyType.StripedCleanerShrimp;
    }

    /// <summary>
    /// Event callback for the start of a wave. The data argument is ignored.
    /// </summary>
    public void NextWave(object data) {
        currentWave++;
    }

    /// <summary>
    /// Event callback. The data must be an EnemyEmission, or the cast throws. Emissions without an
    /// emitter are dropped.
    /// </summary>
    public void EmitEnemy(object data) {
        EnemyEmission em = (EnemyEmission)data;
        if (em.emitter == null) {
            return;
        }
        em.emitter.Emit(em);
    }

    /// <summary>
    /// Event callback that adds a fixed notification with a material looked up by name. It is
    /// scheduled only for wave 1 of island 1, level 1, in Standard mode.
    /// </summary>
    public void NotifyCrabsAdvancing(object data) {
        NotificationManager.Instance.AddNotification(null, "tutadvancing", MaterialManagement.Instance.FindMaterial("ri_shrimphingedbeak"));
    }

    /// <summary>
    /// The data must be a boxed int, because it is unboxed with a direct cast.
    /// RegisterWaveCallbacks passes the wave delay truncated to whole seconds.
    /// </summary>
    public void NotifyStartCountdown(object data) {
        if (LevelState.Instance != null) {
            LevelState.Instance.WaveCountdown = (int)data;
        }
    }

    public void PlaySoundEffect(object data) {
        // The effect is played by its own enum (its name finds the clip), not renumbered into SoundEffect.Effect.
        SoundEffect.Instance.Play((System.Enum)data, .8f, AudioManager.AudioPriority.High);
    }

    /// <summary>
    /// Event callback that rewrites the level save. It clears the database, then stores game time,
    /// coins, wave, one record per Enemy, Tower and Egg in the scene with running indexes, and the
    /// enemy and tower totals, and finally saves the game database.
    /// </summary>
    public void NotifyCheckpointSave(object data) {
        Database wdb = GameDatabase.Instance.LevelSaveDB;

        if (wdb == null) {
            // With no save yet, a sub-database named by the level save string is created under the
            // user database.
            wdb = GameDatabase.Instance.UserDB.CreateSubDB(GameState.Instance.LevelSaveString);
        }

        // clear out the db
        wdb.Reset();

        Utils.Log("Checkpoint Save");

        Utils.Assert(wdb != null, "Level Save database is null");

        wdb.AddFloatEntry("GameTime", LevelState.Instance.GameTime);

        // In-game coins are stored truncated to an int.
        wdb.AddIntEntry("shells", (int)Wallet.Instance.InGameCoins); // ingame money
        wdb.AddIntEntry("wave", currentWave);

        // Scene search, so enemies that are present but not in the tracked list are saved too.
        Enemy[] enemies = (Enemy[])FindObjectsOfType(typeof(Enemy));

        if (enemies != null) {
            CheckpointSave.Instance.NotifyCheckpointSave();

            // each enemy
            int idx = 0;
            foreach (Enemy enemy in enemies) {
                // The field order here is the record format. RestoreGame reads the same fields in
                // the same order, and FishBehavior appends its own fields last, so any new field
                // must be added at the matching point on both sides.
                SerializeData d = new SerializeData();
                d.SetString(enemy.EnemyType.ToString()); // crab type
                d.SetString(enemy.EmitPosition.ToString()); // position
                // The enemy's UniqueID goes in the slot that RestoreGame reads back as the
                // emission's group.
                d.SetInt(enemy.UniqueID); // group
                if (enemy.eggs != null) {
                    // A null eggs list is stored as 0 carried eggs.
                    d.SetInt(enemy.eggs.Count);
                } else {
                    d.SetInt(0);
                }
                d.SetInt(enemy.curHealth);
                d.SetFloat(enemy.currentSpeedPercent);
                d.SetFloat(enemy.damagedMultiplier);
                d.SetBool(enemy.IsAttacked);
                d.SetInt(enemy.EmitterID);

                // Every saved enemy needs a FishBehavior component, or this call throws.
                enemy.GetComponent<FishBehavior>().Save(ref d);

                wdb.AddStringEntry("Enemy" + idx, d.ToString());
                idx++;
            }

            wdb.AddIntEntry("totalenemy", idx);
        }

        // save towers
        TowerBuilder[] towers = (TowerBuilder[])FindObjectsOfType(typeof(TowerBuilder));

        if (towers != null) {
            int idx = 0;
            foreach (TowerBuilder tb in towers) {

                SerializeData d = new SerializeData();

                // Tower record: type, builder ID and stage. When a tower is standing, it also
                // holds the target's UniqueID (or -1) and the fish position.
                d.SetString(tb.TowerType.ToString());
                d.SetInt(tb.TowerID); // tower id for lookup
                d.SetInt(tb.TowerStage); // current stage
                if (tb.CurrentTower != null) {
                    if (tb.CurrentTower.currentEnemy == null) {
                        // -1 marks a tower with no current target.
                        d.SetInt(-1);
                    } else {
                        d.SetInt(tb.CurrentTower.currentEnemy.UniqueID); // target crab
                    }

                    d.SetVector3(tb.CurrentTower.fish.position); // fish position
                }

                wdb.AddStringEntry("Tower" + idx, d.ToString());
                idx++;
            }

            wdb.AddIntEntry("totaltowers", idx);
        }

        // save eggs
        Egg[] eggs = (Egg[])FindObjectsOfType(typeof(Egg));

        if (eggs != null) {
            int idx = 0;
            // Eggs are saved by position only, keyed by their order in the scene search.
            foreach (Egg egg in eggs) {
                SerializeData d = new SerializeData();
                d.SetVector3(egg.transform.position);
                wdb.AddStringEntry("egg" + idx, d.ToString());
                idx++;
            }
        }
        // Writes the game database after the level save has been rebuilt.
        GameDatabase.Instance.Save(false);
    }

    /// <summary>
    /// Does nothing without a level save. Otherwise it starts the game at the saved time, shifts
    /// and purges the event timeline, respawns enemies through their emitters, rebuilds towers by
    /// builder ID, repositions or removes eggs, restores quakes and finally sets coins and
    /// gameRestored.
    /// </summary>
    private void RestoreGame() {
        Database wdb = GameDatabase.Instance.LevelSaveDB;
        if (wdb == null) {
            return;
        }

        LevelState.Instance.StartGame();
        LevelState.Instance.GameTime = wdb.GetFloatValue("gametime", 0f);
        // Moves the event clock to the saved time, so scheduled times line up with the restored
        // game time.
        eventList.SetTimerOffset(LevelState.Instance.GameTime);
        currentWave = wdb.GetIntValue("wave", currentWave);

        // Drops every event scheduled before the saved time, so spawns and wave changes that
        // already happened do not run again.
        eventList.Purge(LevelState.Instance.GameTime, EventList.PurgeType.Before);

        // enemies
        int totalEnemy = wdb.GetIntValue("totalenemy", 0);

        for (int i = 0; i < totalEnemy; i++) {
            // Fields are read in exactly the order NotifyCheckpointSave wrote them.
            SerializeData d = new SerializeData(wdb.GetStringValue("enemy" + i, string.Empty));

            string enemy = d.GetString();
            string pos = d.GetString();
            int group = d.GetInt();
            int carriedEggs = d.GetInt();
            int health = d.GetInt();
            float speed = d.GetFloat();
            float damageMulti = d.GetFloat();
            bool attacked = d.GetBool();
            int emitid = d.GetInt();

            // Enum.Parse is case-sensitive and throws on a name that is not a member.
            enemyType eType = (enemyType)System.Enum.Parse(typeof(enemyType), enemy);
            EnemyEmission.EmitPosition ePos = (EnemyEmission.EmitPosition)System.Enum.Parse(typeof(EnemyEmission.EmitPosition), pos);

            // Falls back to the first emitter found in the scene, and uses the saved index when it
            // is inside emitterList.
            EnemyEmitter emit = (EnemyEmitter)FindObjectOfType(typeof(EnemyEmitter));

            if (emitid < emitterList.Length) {
                emit = emitterList[emitid];
            }

            EnemyEmission em = new EnemyEmission(emit,
                eType,
                ePos,
                group);

            // Returning here leaves RestoreGame entirely, so the remaining enemies, towers, eggs,
            // coins and gameRestored are all left as they are.
            if (em.emitter == null) {
                return;
            }
            // The freshly emitted enemy then has its saved health, speed, damage multiplier and
            // emitter overwritten.
            Enemy en = em.emitter.Emit(em);

            en.curHealth = health;
            en.currentSpeedPercent = speed;
            en.damagedMultiplier = damageMulti;
            en.EmitterID = emitid;
            en.IsSwimming = emit.swimming;

            // FishBehavior reads the remaining fields of the same record.
            en.gameObject.GetComponent<FishBehavior>().Restore(ref d);
        }

        // towers
        totalEnemy = wdb.GetIntValue("totaltowers", 0);
        // Saved towers are matched to scene builders by TowerID, not by position.
        TowerBuilder[] towers = (TowerBuilder[])FindObjectsOfType(typeof(TowerBuilder));
        if (towers != null) {
            for (int i = 0; i < totalEnemy; i++) {
                SerializeData d = new SerializeData(wdb.GetStringValue("tower" + i, string.Empty));

                string tstr = d.GetString();
                int tid = d.GetInt();
                int stage = d.GetInt();

                // Records of type None are skipped.
                Tower.TowerType ttype = (Tower.TowerType)System.Enum.Parse(typeof(Tower.TowerType), tstr);

                if (ttype == Tower.TowerType.None) {
                    continue;
                }

                foreach (TowerBuilder builder in towers) {
                    if (builder.TowerID != tid) {
                        continue;
                    }

                    // Each build and upgrade step is preceded by crediting TowerCost. The wallet
                    // is then set from the saved "shells" value at the end of RestoreGame in any
                    // case.
                    Wallet.Instance.InGameCoins += builder.TowerCost(ttype);
                    builder.CreateTower(ttype);
                    if (builder.CurrentTower != null) {
                        builder.CurrentTower.TowerBuilt();
                    }

                    // Stage 2 applies one RestoreUpgrade and stage 3 applies two. For example, a
                    // stage 3 tower is built, then upgraded twice.
                    if (stage >= 2) {
                        Wallet.Instance.InGameCoins += builder.TowerCost(ttype);
                        builder.CurrentTower.RestoreUpgrade();
                    }
                    if (stage >= 3) {
                        Wallet.Instance.InGameCoins += builder.TowerCost(ttype);
                        builder.CurrentTower.RestoreUpgrade();
                    }

                    // custom tower data
                    int cenid = d.GetInt();
                    Vector3 fishPos = d.GetVector3();

                    if (cenid >= 0) {
                    }
                    // Each saved tower goes to the first builder with its ID.
                    break;
                }
            }
        }

        // eggs
        Egg[] eggs = (Egg[])FindObjectsOfType(typeof(Egg));
        if (eggs != null) {
            EggPatch[] patch = (EggPatch[])FindObjectsOfType(typeof(EggPatch));
            // Calls GetEgg on each patch until it returns null, at most 100 times per patch. The
            // loop body is empty, so all the work happens in GetEgg.
            foreach (EggPatch ep in patch) {
                // remove in patches
                for (int tmp = 0; ep.GetEgg() != null && tmp < 100; tmp++) { }
            }

            // Scene eggs are paired with saved "egg" records by index. For example, with 5 eggs in
            // the scene and 3 saved, eggs 3 and 4 are destroyed and RemainingEggs falls by 2.
            for (int i = 0; i < eggs.Length; i++) {
                // Eggs past the saved ones were lost before the checkpoint.
                if (wdb.GetStringValue("egg" + i, null) == null) {
                    Destroy(eggs[i].gameObject);
                    LevelState.Instance.RemainingEggs--;
                    continue;
                }
                SerializeData d = new SerializeData(wdb.GetStringValue("egg" + i, string.Empty));
                eggs[i].transform.position = d.GetVector3();
                // Each kept egg is moved to its saved position and sent back with FloatBack.
                eggs[i].FloatBack();
            }
        }

        // Every EarthQuake in the scene restores its own state.
        EarthQuake[] quakes = FindObjectsOfType<EarthQuake>();
        if (quakes != null) {
            foreach (EarthQuake quake in quakes) {
                quake.Restore();
            }
        }

        // Overwrites everything the tower rebuild credited, using the saved coin count (0 if
        // missing).
        Wallet.Instance.InGameCoins = wdb.GetIntValue("shells", 0);
        gameRestored = true;
    }

    /// <summary>
    /// Builds the whole event timeline. For each wave it schedules a countdown, waits the wave
    /// delay, then schedules NextWave, a sound and the group emissions, each at an absolute time.
    /// It also schedules a checkpoint 2 seconds after the wave starts. The next wave's delay counts
    /// from the latest emission of this one.
    /// </summary>
    void RegisterWaveCallbacks () {
        if (eventTimer == null) {
            eventTimer = new Timers.Elapsed();
        }

        if (eventList == null) {
            eventList = new EventList(eventTimer);
        }

        Database dbLev = GameState.Instance.CurrentLevelDB;
        Database dbCrabs = GameState.Instance.CrabDB;

        // Without a level database nothing is scheduled, and the scales keep their default of 1.
        if (dbLev == null) {
            return;
        }

        damageScale = dbLev.GetFloatValue("damagescale", 1.0f);
        speedScale = dbLev.GetFloatValue("speedscale", 1.0f);

        emitMult = dbLev.GetFloatValue("emitMultiplier", 1.0f);

        // Counts consecutive wave sub-databases. For example, with wave1 to wave3 present the loop
        // stops at 4, and the decrement gives 3. With no wave1 the result is 0.
        maxWave = 1;

        while (dbLev.GetSubDB("wave" + maxWave, false) != null) {
            maxWave++;
        }

        maxWave--;

        // Event-time start of the wave being scheduled. It accumulates across waves and repeats.
        float currentWaveTime = 0;

        // Running total of planned health, used only in the log lines.
        int healthTotal = 0;

        // Running total of coins from planned enemies, used for the SecureBooty starting wallet.
        int shells = 0;
        // Unique, ever-increasing number given to each scheduled emission as its group, across all
        // waves and repeats.
        int emitCount = 0;

        // ComingStorm plays the full wave list 100 times in a row on one continuous timeline.
        int repeat = 1;
        if (GameState.Instance.CurrentPlayMode == GameState.PlayMode.ComingStorm) {
            repeat = 100;
        }

        for (int r = 0; r < repeat; r++) {
            for (int w = 1; w <= maxWave; w++) {
                Database dbWave = dbLev.GetSubDB("wave" + w, false);
                if (dbWave == null) {
                    // A missing wave sub-database ends the whole method, including the SecureBooty
                    // wallet setup.
                    return;
                }

                // wave delay
                float waveDelay = dbWave.GetFloatValue("waveDelay", 15f);
                // Defaults are 15 seconds of wave delay and 2 seconds between chained groups.
                float groupDelay = dbWave.GetFloatValue("groupdelay", 2f);

                // The countdown starts when the wait begins and is told its length in whole
                // seconds.
                eventList.AddTimedEvent(currentWaveTime, new EventCallback(NotifyStartCountdown), (int)waveDelay);

                currentWaveTime += waveDelay;

                // callback to next wave routine
                eventList.AddTimedEvent(currentWaveTime, new EventCallback(NextWave), null);

                // notify new wave
                eventList.AddTimedEvent(currentWaveTime, new EventCallback(PlaySoundEffect), Sfx.Effect.NewWave);

                // Tutorial-only event for the first wave of the first level in Standard mode.
                if (GameState.Instance.CurrentIsland == 1 && GameState.Instance.CurrentLevel == 1 && w == 1 && GameState.Instance.CurrentPlayMode == GameState.PlayMode.Standard) {
                    eventList.AddTimedEvent(currentWaveTime, new EventCallback(NotifyCrabsAdvancing), null);
                }

                // Latest emission time in this wave, which becomes the next wave's start.
                float maxWaveTime = 0;

                // Each sub-database of a wave is an emitter block. Its "emitter" value (default 0)
                // is inherited by its groups.
                for (int g = 0; g < dbWave.NumSubDB; g++) {
                    Database dbGroup = dbWave.GetSubDB(g);
                    if (dbGroup == null) {
                        return;
                    }

                    int emitter = dbGroup.GetIntValue("emitter", 0);

                    Utils.Assert(emitterList != null && emitterList.Length > 0, "Unable to find emitters " + emitter);
                    // Blocks that name an emitter outside emitterList are skipped.
                    if (emitterList == null || emitter >= emitterList.Length) {
                        continue; // null emitter
                    }

                    // calculate number of groups
                    int numGroups = 0;
                    // Counts consecutive Group0, Group1, … sub-databases and stops at the first
                    // gap.
                    while (dbGroup.GetSubDB("Group" + numGroups, false) != null) { numGroups++; }

                    float groupLatestTime = 0;
                    float groupPrevTime = 0;

                    // each Group
                    for (int gr = 0; gr < numGroups; gr++) {
                        Database dbSub = dbGroup.GetSubDB("Group" + gr.ToString(), false);

                        Utils.Assert(dbSub != null, "Unable to find group DB Group" + gr.ToString());
                        if (dbSub == null) {
                            continue;
                        }

                        // A group may name its own emitter, otherwise the block's emitter is used.
                        int e2 = dbSub.GetIntValue("emitter", emitter);

                        Utils.Assert((e2 < emitterList.Length), "Invalid emitter specified" + e2 + " path "+dbSub.Path);
                        if (e2 >= emitterList.Length) {
                            continue;
                        }

                        Utils.Log("Wave: " + w + " Group: " + gr + " using emitter " + e2);

                        // "starttime" is an absolute offset inside the wave. Without it, the group
                        // follows the previous one: prevTime + groupDelay + delay. For example,
                        // with a previous end of 6, groupDelay 2 and delay 1, it starts at 9.
                        float delay = dbSub.GetFloatValue("starttime", groupPrevTime + groupDelay + dbSub.GetFloatValue("delay", 0f));
                        string type = dbSub.GetStringValue("type", "Shrimp");

                        int count = (int)(dbSub.GetIntValue("count", 1) * emitMult);
                        float btweenEnemyTime = dbSub.GetFloatValue("waitbetweenenemies", 1.0f);

                        // Style is compared in lower case, with Left as the default.
                        string style = dbSub.GetStringValue("Style", "Left").ToLower();

                        // Reset for every group, so "alternate" starts from Left and sends the
                        // first enemy Right.
                        EnemyEmission.EmitPosition lastPos = EnemyEmission.EmitPosition.Left;

                        EnemyEmitter emit = emitterList[e2];
                        // emit all enemies
                        for (int en = 0; en < count; en++) {
                            // For example, with a wave start of 15, group delay 9, enemy index 2
                            // and 1 second between enemies, the emission is at 26.
                            float emitTime = currentWaveTime + delay + (en * btweenEnemyTime);

                            groupLatestTime = Mathf.Max(emitTime, groupLatestTime);

                            // On a restored game, emissions whose time has already passed are not
                            // scheduled.
                            if (gameRestored && LevelState.Instance.GameTime > emitTime) {
                                continue;
                            }

                            Database dbCrab = dbCrabs.GetSubDB(type, false);

                            if (dbCrab != null) {
                                string reefitemdb = dbCrab.GetStringValue("ReefItemDB", "C");
                                string reefitemid = dbCrab.GetStringValue("ReefItemID", "0");

                                // Every scheduled enemy unlocks the reef item named by its crab
                                // entry, defaulting to "C" and "0".
                                GameDatabase.Instance.UnlockReefItem(reefitemdb, reefitemid);
                            }

                            // Integer division: repeats 0 and 1 add no upgrades, 2 and 3 add one,
                            // 4 and 5 add two, and so on.
                            int multiplier = r / 2;
                            // the first instance of this wave?
                            if (GameState.Instance.CurrentPlayMode == GameState.PlayMode.ComingStorm && en == 0) {
                                // Follows the crab's "upgrade" chain up to multiplier steps,
                                // stopping at the first missing entry. This happens only for the
                                // group's first enemy, but `type` keeps the upgraded name, so the
                                // rest of the group spawns upgraded as well.
                                for (int i = 0; i < multiplier; i++) {
                                    Database upgradeCrab = dbCrabs.GetSubDB(dbCrab.GetStringValue("upgrade", dbCrab.Name), false);
                                    if (upgradeCrab != null) {
                                        dbCrab = upgradeCrab;
                                        type = dbCrab.Name;
                                    } else {
                                        break;
                                    }
                                }
                            }

                            if (dbCrab != null) {
                                healthTotal += dbCrab.GetIntValue("totalhealth", 0);
                            } else {
                                Debug.LogError("Crab " + type + " does not exist in the crab database");
                            }

                            // Picks the main position and, for multi-enemy styles, schedules extra
                            // emissions at the same moment. Fixed styles use one spot. "arrow"
                            // cycles by index: 0 gives Middle, 1 gives Left plus Right, 2 gives
                            // FarLeft plus FarRight. "formation" gives FarLeft, Middle and
                            // FarRight. "sidebyside" gives Left plus Right, "flank" gives FarLeft
                            // plus FarRight, and "alternate" toggles between Left and Right.
                            switch (style) {
                                case "left":
                                    lastPos = EnemyEmission.EmitPosition.Left;
                                    break;
                                case "right":
                                    lastPos = EnemyEmission.EmitPosition.Right;
                                    break;
                                case "farleft":
                                    lastPos = EnemyEmission.EmitPosition.FarLeft;
                                    break;
                                case "farright":
                                    lastPos = EnemyEmission.EmitPosition.FarRight;
                                    break;
                                case "middle":
                                    lastPos = EnemyEmission.EmitPosition.Middle;
                                    break;
                                case "arrow":
                                    int mod = en % 3;
                                    if (mod == 0) {
                                        lastPos = EnemyEmission.EmitPosition.Middle;
                                    }
                                    if (mod == 1) {
                                        eventList.AddTimedEvent(emitTime, new EventCallback(EmitEnemy), new EnemyEmission(emit, GetTypeFromString(type), EnemyEmission.EmitPosition.Left, emitCount++));
                                        if (dbCrab != null) {
                                            healthTotal += dbCrab.GetIntValue("totalhealth", 0);
                                            shells += dbCrab.GetIntValue("coins", 25);
                                        }
                                        lastPos = EnemyEmission.EmitPosition.Right;
                                    }
                                    if (mod == 2) {
                                        eventList.AddTimedEvent(emitTime, new EventCallback(EmitEnemy), new EnemyEmission(emit, GetTypeFromString(type), EnemyEmission.EmitPosition.FarLeft, emitCount++));
                                        if (dbCrab != null) {
                                            healthTotal += dbCrab.GetIntValue("totalhealth", 0);
                                            shells += dbCrab.GetIntValue("coins", 25);
                                        }
                                        lastPos = EnemyEmission.EmitPosition.FarRight;
                                    }
                                    break;
                                case "alternate":
                                    lastPos = (lastPos == EnemyEmission.EmitPosition.Left) ? EnemyEmission.EmitPosition.Right : EnemyEmission.EmitPosition.Left;
                                    break;
                                case "formation":
                                    eventList.AddTimedEvent(emitTime, new EventCallback(EmitEnemy), new EnemyEmission(emit, GetTypeFromString(type), EnemyEmission.EmitPosition.FarLeft, emitCount++));
                                    eventList.AddTimedEvent(emitTime, new EventCallback(EmitEnemy), new EnemyEmission(emit, GetTypeFromString(type), EnemyEmission.EmitPosition.Middle, emitCount++));
                                    if (dbCrab != null) {
                                        healthTotal += dbCrab.GetIntValue("totalhealth", 0) * 2;
                                        shells += dbCrab.GetIntValue("coins", 25) * 2;
                                    }
                                    lastPos = EnemyEmission.EmitPosition.FarRight;
                                    break;
                                case "sidebyside":
                                    eventList.AddTimedEvent(emitTime, new EventCallback(EmitEnemy), new EnemyEmission(emit, GetTypeFromString(type), EnemyEmission.EmitPosition.Left, emitCount++));
                                    if (dbCrab != null) {
                                        healthTotal += dbCrab.GetIntValue("totalhealth", 0);
                                        shells += dbCrab.GetIntValue("coins", 25);
                                    }
                                    lastPos = EnemyEmission.EmitPosition.Right;
                                    break;
                                case "flank":
                                    eventList.AddTimedEvent(emitTime, new EventCallback(EmitEnemy), new EnemyEmission(emit, GetTypeFromString(type), EnemyEmission.EmitPosition.FarLeft, emitCount++));
                                    if (dbCrab != null) {
                                        healthTotal += dbCrab.GetIntValue("totalhealth", 0);
                                        shells += dbCrab.GetIntValue("coins", 25);
                                    }
                                    lastPos = EnemyEmission.EmitPosition.FarRight;
                                    break;
                                // An unknown style keeps the previous position, which is Left for
                                // the first enemy.
                                default:
                                    break;
                            }

                            // One timeline icon per loop step, even when the style adds extra
                            // enemies. A swimming emitter always shows the Swimmer icon.
                            if (TimelineController.Instance != null) {
                                TimelineController.WaveIconType iconType = TimelineController.WaveIconType.Crab;
                                switch (GetTypeFromString(type)) {
                                    case enemyType.StripedCleanerShrimp:
                                    case enemyType.BandedShrimp:
                                    case enemyType.HingeBeakShrimp:
                                    case enemyType.HarlequinShrimp:
                                        iconType = TimelineController.WaveIconType.Shrimp;
                                        break;
                                    case enemyType.CalicoLobster:
                                    case enemyType.BullseyeLobster:
                                    case enemyType.CaribbeanLobster:
                                        iconType = TimelineController.WaveIconType.Lobster;
                                        break;
                                }
                                if (emit.swimming) {
                                    iconType = TimelineController.WaveIconType.Swimmer;
                                }
                                TimelineController.Instance.AddWaveIcon(emitTime, iconType);
                            }

                            // Health and coins for the main emission scheduled below. Each extra
                            // emission was added where it was scheduled.
                            if (dbCrab != null) {
                                healthTotal += dbCrab.GetIntValue("totalhealth", 0);
                                shells += dbCrab.GetIntValue("coins", 25);
                            }

                            eventList.AddTimedEvent(emitTime, new EventCallback(EmitEnemy), new EnemyEmission(emit, GetTypeFromString(type), lastPos, emitCount++));
                        }

                        // Nominal end of this group, which the next group chains from. For
                        // example, with delay 3, count 3 and 1 second between enemies, the end is
                        // 6.
                        groupPrevTime = delay + count * btweenEnemyTime;
                    }

                    maxWaveTime = Mathf.Max(groupLatestTime, maxWaveTime);
                    Utils.Log("Wave " + w + ": " + currentWaveTime / 60f + "  Points: " + healthTotal);
                }

                // force this events to get stored in the checkpoint
                eventList.AddTimedEvent(currentWaveTime + 2f, new EventCallback(NotifyCheckpointSave), null);
                // The next wave's countdown starts at the latest emission of the wave just
                // scheduled.
                currentWaveTime = maxWaveTime;
            }
        }

        // give shells per crab shells if booty
        if (GameState.Instance.CurrentPlayMode == GameState.PlayMode.SecureBooty) {
            // The SecureBooty wallet is a quarter of all planned coins plus "startingshells"
            // (default 500). For example, 400 planned coins give 100 + 500 = 600.
            Wallet.Instance.InGameCoins = (shells * 0.25f) + LevelState.Instance.LevelDB.GetIntValue("startingshells", 500);
            Utils.Log("Coins given: " + Wallet.Instance.InGameCoins);
        }

        Utils.Log("Wave time: " + currentWaveTime / 60f + "  Points: " + healthTotal);
    }

    /// <summary>
    /// Returns 0 before Start has created the list.
    /// </summary>
    public int EnemyCount {
        get {
            if (enemies == null) {
                return 0;
            }
            return enemies.Count;
        }
    }

    /// <summary>
    /// Only enemies added here are seen by the list-based queries below.
    /// </summary>
    public void AddTrackedEnemy(Enemy enemy) {
        enemies.InsertTail(new TrackedEnemy(enemy));
    }

    /// <summary>
    /// Linear search by reference. It removes the first match and returns false when the list is
    /// empty or holds no match.
    /// </summary>
    public bool RemoveTrackedEnemy(Enemy enemy) {
        if (!enemies.ResetEnumeration()) {
            return false;
        }
        while (enemies.NextEnumeration()) {
            TrackedEnemy trackedEnemy = enemies.GetCurrentEnumeration() as TrackedEnemy;
            if (trackedEnemy == null) {
                continue;
            }

            if (trackedEnemy.enemy == enemy) {
                enemies.Remove(trackedEnemy);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Gets the prefab by type.
    /// </summary>
    /// <returns>The prefab.</returns>
    /// <param name="en">Type of enemy.</param>
    public static GameObject GetPrefabFromType(enemyType en) {
        // Only the upper bound is checked, so an enum value past the end of enemyPrefabs returns
        // null.
        if ((int)en < Instance.enemyPrefabs.Length) {
            return Instance.enemyPrefabs[(int)en];
        }
        return null;
    }

    /// <summary>
    /// Compares the enemy against the transform's local x axis. Local x at or below 0 gives Right,
    /// and above 0 gives Left.
    /// </summary>
    public EnemySide GetPathSide(Transform trans, Enemy enemy) {
        if (enemy == null || trans == null) {
            return EnemyController.EnemySide.Other;
        }

        if (trans.InverseTransformPoint(enemy.transform.position).x <= 0) {
            return EnemyController.EnemySide.Right;
        }
        else {
            return EnemyController.EnemySide.Left;
        }
    }

    /// <summary>
    /// True when the tower lies in the front half-space of the enemy's forward direction. When the
    /// two positions coincide, the normalized vector is zero, the dot product is 0 and the result
    /// is false.
    /// </summary>
    public static bool EnemyMovingTowardsTower(Enemy enemy, Transform tower) {
        Vector3 to = Vector3.Normalize(tower.transform.position - enemy.transform.position);

        if (Vector3.Dot(to, enemy.transform.forward) > 0) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Unlike the tower test, a dot product of exactly 0 (sideways, or on the point) counts as
    /// moving toward it.
    /// </summary>
    public static bool EnemyMovingTowardsPoint(Enemy enemy, Vector3 point) {
        Vector3 to = point - enemy.transform.position;
        float dot = Vector3.Dot(to, enemy.transform.forward);
        if (dot < 0) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Classifies by world x only. For example, with tolerance 1, an x difference of -2 gives Left,
    /// 2 gives Right and 0.5 gives Center.
    /// </summary>
    public EnemyController.EnemySide GetEnemySide(Vector3 position, Vector3 target, float centerTolerance) {
        Vector3 dir = position - target;

        if (dir.x < -centerTolerance) {
            return EnemySide.Left;
        } else if (dir.x > centerTolerance) {
            return EnemySide.Right;
        } else {
            return EnemySide.Center;
        }
    }

    /// <summary>
    /// Straight-line nearest tracked enemy that is Moving and not already under attack. It returns
    /// null when the tower has no builder or the list is empty.
    /// </summary>
    public Enemy GetNearestEnemy(Tower t) {
        if (enemies == null) {
            Debug.LogError("ENEMIES NULL?");
        }

        Vector3 position = t.gameObject.transform.position;
        TowerBuilder builder = t.towerBuilder;

        Utils.Assert(builder != null, "Tower doesn't have an assigned tower builder");

        if (!builder) {
            return null;
        }

        // Starting at infinity lets the first eligible enemy always win.
        float closestDistance = Mathf.Infinity;
        Enemy closestEnemy = null;

        if (!enemies.ResetEnumeration()) {
            return null;
        }
        while (enemies.NextEnumeration()) {
            TrackedEnemy trackedEnemy = enemies.GetCurrentEnumeration() as TrackedEnemy;
            if (trackedEnemy == null) {
                continue;
            }

            if (trackedEnemy.enemy.state != Enemy.enemyState.Moving) {
                continue;
            }
            if(trackedEnemy.enemy.IsAttacked) {
                continue;
            }
            Vector3 dist2 = trackedEnemy.enemy.gameObject.transform.position;
            dist2 -= position;

            float enemyDistToTower = dist2.magnitude;
            if (enemyDistToTower < closestDistance) {
                closestEnemy = trackedEnemy.enemy;
                closestDistance = enemyDistToTower;
            }
        }

        return closestEnemy;
    }

    /// <summary>
    /// Like the tower version, except that enemies already under attack are included and no builder
    /// is needed.
    /// </summary>
    public Enemy GetNearestEnemy(Vector3 position) {
        if (enemies == null) {
            Debug.LogError("ENEMIES NULL?");
        }

        float closestDistance = Mathf.Infinity;
        Enemy closestEnemy = null;

        if (!enemies.ResetEnumeration()) {
            return null;
        }
        while (enemies.NextEnumeration()) {
            TrackedEnemy trackedEnemy = enemies.GetCurrentEnumeration() as TrackedEnemy;
            if (trackedEnemy == null) {
                continue;
            }

            if (trackedEnemy.enemy.state != Enemy.enemyState.Moving) {
                continue;
            }
            Vector3 dist2 = trackedEnemy.enemy.gameObject.transform.position;
            dist2 -= position;

            float enemyDistToTower = dist2.magnitude;
            if (enemyDistToTower < closestDistance) {
                closestEnemy = trackedEnemy.enemy;
                closestDistance = enemyDistToTower;
            }
        }

        return closestEnemy;
    }

    /// <summary>
    /// Nearest Moving enemy whose facing passes EnemyMovingTowardsPoint for this position.
    /// </summary>
    public Enemy GetNearestEnemyMovingTowardsPoint(Vector3 position) {
        if (enemies == null) {
            Debug.LogError("ENEMIES NULL?");
        }

        float closestDistance = Mathf.Infinity;
        Enemy closestEnemy = null;

        if (!enemies.ResetEnumeration()) {
            return null;
        }
        while (enemies.NextEnumeration()) {
            TrackedEnemy trackedEnemy = enemies.GetCurrentEnumeration() as TrackedEnemy;
            if (trackedEnemy == null) {
                continue;
            }

            if (trackedEnemy.enemy.state != Enemy.enemyState.Moving) {
                continue;
            }
            Vector3 dist2 = trackedEnemy.enemy.gameObject.transform.position;
            dist2 -= position;

            float enemyDistToTower = dist2.magnitude;
            if (enemyDistToTower < closestDistance &&
                EnemyMovingTowardsPoint(trackedEnemy.enemy, position)) {

                closestEnemy = trackedEnemy.enemy;
                closestDistance = enemyDistToTower;
            }
        }

        return closestEnemy;
    }

    /// <summary>
    /// Highest curHealth among Moving enemies strictly inside range. Ties keep the earlier enemy,
    /// and an enemy at 0 health is never chosen because the best score starts at 0.
    /// </summary>
    public Enemy GetStrongestEnemy(Tower t, float range) {
        Vector3 position = t.transform.position;
        TowerBuilder builder = t.towerBuilder;
        Enemy strongestEnemy = null;
        float strongestHealth = 0;


        if (!enemies.ResetEnumeration()) {
            return null;
        }

        if (!builder) {
            return null;
        }

        while (enemies.NextEnumeration()) {
            TrackedEnemy trackedEnemy = enemies.GetCurrentEnumeration() as TrackedEnemy;
            if (trackedEnemy == null) {
                continue;
            }

            if (trackedEnemy.enemy.state != Enemy.enemyState.Moving) {
                continue;
            }

            Vector3 dist2 = trackedEnemy.enemy.transform.position;
            dist2 -= position;

            float enemyDistToTower = dist2.magnitude;
            if (enemyDistToTower < range && strongestHealth < trackedEnemy.enemy.curHealth) {
                strongestEnemy = trackedEnemy.enemy;
                strongestHealth = trackedEnemy.enemy.curHealth;
            }
        }

        return strongestEnemy;
    }

    /// <summary>
    /// Prefers "weak" enemies, meaning baseHealth at or below eatLimit, and picks the one with the
    /// most curHealth. With no weak enemy in range it picks the most curHealth overall. For
    /// example, with limit 100, an enemy with base 200 and current 180 is replaced by a later one
    /// with base 50 and current 40.
    /// </summary>
    public Enemy GetEdibleEnemy(Vector3 position, float range, int eatLimit) {
        Enemy closestEnemy = null;
        float mostHealth = 0;
        bool lowHealthFound = false;

        if (!enemies.ResetEnumeration()) {
            return null;
        }
        while (enemies.NextEnumeration()) {
            TrackedEnemy trackedEnemy = enemies.GetCurrentEnumeration() as TrackedEnemy;
            if (trackedEnemy == null) {
                continue;
            }

            Vector3 dist2 = trackedEnemy.enemy.transform.position;
            dist2 -= position;

            float enemyDistToTower = dist2.magnitude;
            // Approximately counts a float baseHealth equal to eatLimit as weak.
            bool isWeak = (trackedEnemy.enemy.baseHealth < eatLimit || Mathf.Approximately(trackedEnemy.enemy.baseHealth, eatLimit));
            // Once a weak enemy is held, non-weak enemies are skipped before any other test.
            if (lowHealthFound && !isWeak) {
                continue;
            }

            if (trackedEnemy.enemy.state != Enemy.enemyState.Moving) {
                continue;
            }

            if (enemyDistToTower < range) {
                // The first weak enemy replaces any non-weak choice, even one with more health.
                if (isWeak && !lowHealthFound) {
                    closestEnemy = trackedEnemy.enemy;
                    mostHealth = trackedEnemy.enemy.curHealth;
                    lowHealthFound = true;
                }

                if (mostHealth < trackedEnemy.enemy.curHealth) {
                    closestEnemy = trackedEnemy.enemy;
                    mostHealth = trackedEnemy.enemy.curHealth;
                }
            }
        }
        return closestEnemy;
    }

    /// <summary>
    /// Calls e for each tracked enemy that is not null or destroyed, stopping when e returns false.
    /// </summary>
    public void EnumerateEnemies(EnemyEnumerator e) {
        if (e == null) {
            return;
        }

        if (enemies == null) {
            return;
        }

        enemies.EnumerateWithCallback((List.Element elem) => {
            TrackedEnemy trackedEnemy = elem as TrackedEnemy;
            if (trackedEnemy != null && trackedEnemy.enemy != null) {
                if (!e(trackedEnemy.enemy)) {
                    enemies.CancelEnumeration();
                }
            }
        });
    }

    /// <summary>
    /// Range is inclusive and measured in a straight line from point. Unlike EnumerateEnemies,
    /// destroyed enemies are not filtered out.
    /// </summary>
    public void EnumerateEnemiesInRange(Vector3 point, float range, EnemyEnumerator e) {
        if (e == null) {
            return;
        }

        enemies.EnumerateWithCallback((List.Element elem) => {
            TrackedEnemy trackedEnemy = elem as TrackedEnemy;
            if (trackedEnemy != null) {
                Vector3 dist2 = trackedEnemy.enemy.gameObject.transform.position;
                dist2 -= point;

                float distance = dist2.magnitude;
                if (distance <= range) {
                    if (!e(trackedEnemy.enemy)) {
                        enemies.CancelEnumeration();
                    }
                }
            }
        });
    }

    /// <summary>
    /// Uses the tower's own Range.
    /// </summary>
    public Enemy GetLeadEnemy(Tower t) {
        return GetLeadEnemy(t, t.Range);
    }

    /// <summary>
    /// Lead means the smallest DistanceToEndOfPath among Moving, unattacked enemies within range.
    /// Enemies whose eggs list is non-null are preferred: the first one found takes the lead, and
    /// enemies with a null list are ignored after that. Enemies whose name contains enemyType
    /// (case-sensitive) are skipped.
    /// </summary>
    public Enemy GetLeadEnemy(Tower t, float range, string enemyType = null) {
        Vector3 position = t.gameObject.transform.position;
        TowerBuilder builder = t.towerBuilder;
        Enemy leadEnemy = null;
        float distance = float.MaxValue;
        bool leadHasEgg = false;

        if (!builder) {
            return null;
        }

        // Every branch returns true, so the walk always covers the whole list.
        EnumerateEnemies((enemy) => {
            Vector3 dif = Vector3.zero;

            if (enemy.IsAttacked) {
                return true;
            }

            if (enemy.state != Enemy.enemyState.Moving) {
                return true;
            }

            if (!string.IsNullOrEmpty(enemyType)) {
                if (enemy.name.Contains(enemyType)) {
                    return true;
                }
            }

            dif = enemy.transform.position - position;
            float d = dif.magnitude;

            if (d < range) {
                if (enemy.eggs != null && !leadHasEgg) {
                    leadEnemy = enemy;
                    distance = enemy.DistanceToEndOfPath;
                    leadHasEgg = true;
                    return true;
                }

                if (enemy.eggs == null && leadHasEgg) {
                    return true;
                }

                d = enemy.DistanceToEndOfPath;
                if (d < distance) {
                    leadEnemy = enemy;
                    distance = d;
                    leadHasEgg = enemy.eggs != null;
                }
            }

            return true;
        });

        return leadEnemy;
    }

    /// <summary>
    /// Passes "shrimp" as enemyType, which GetLeadEnemy uses to skip enemies whose name contains
    /// it.
    /// </summary>
    public Enemy GetLeadShrimp(Tower t, float range) {
        return GetLeadEnemy(t, range, "shrimp");
    }

    /// <summary>
    /// True only when the first collider hit on the line from tower to enemy belongs to the enemy
    /// or one of its children. Nothing hit, or something else in the way, gives false.
    /// </summary>
    public bool IsLineOfSight(Tower t, Enemy en) {
        bool result = true;

        RaycastHit hit = new RaycastHit();
        if (Physics.Linecast(t.transform.position, en.transform.position, out hit)) {
            foreach (Collider c in en.GetComponentsInChildren(typeof(Collider))) {
                if (hit.collider == c) {
                    return result;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Event callback. Non-Enemy data is ignored, and while redirecting the enemy is left alive and
    /// tracked.
    /// </summary>
    public void ReachGoal(object data) {
        if (data is Enemy) {
            Enemy enemy = (Enemy)data;
            if (!redirecting) {
                RemoveTrackedEnemy(enemy);
                Destroy(enemy.gameObject);
            }
        }
    }

    public void RecalculatePaths() {
        if (enemies == null) {
            return;
        }

        if (!enemies.ResetEnumeration()) {
            return;
        }
        while (enemies.NextEnumeration()) {
            TrackedEnemy trackedEnemy = enemies.GetCurrentEnumeration() as TrackedEnemy;
            if (trackedEnemy == null) {
                continue;
            }
        }
    }

    /// <summary>
    /// Sets redirecting, which stops ReachGoal from removing enemies until ResumePaths is called.
    /// </summary>
    public void RedirectPaths(Waypoint[] newWaypoints) {
        redirecting = true;

        if (!enemies.ResetEnumeration()) {
            return;
        }
        while (enemies.NextEnumeration()) {
            TrackedEnemy trackedEnemy = enemies.GetCurrentEnumeration() as TrackedEnemy;
            if (trackedEnemy == null) {
                continue;
            }
        }
    }

    /// <summary>
    /// Clears redirecting and calls ResumePath on every tracked enemy.
    /// </summary>
    public void ResumePaths() {
        redirecting = false;
        if (!enemies.ResetEnumeration()) {
            return;
        }
        while (enemies.NextEnumeration()) {
            TrackedEnemy trackedEnemy = enemies.GetCurrentEnumeration() as TrackedEnemy;
            if (trackedEnemy == null) {
                continue;
            } else {
                trackedEnemy.enemy.ResumePath();
            }
        }
    }

    /// <summary>
    /// The radius comes from the builder's TowerRange for this tower type, with false as the second
    /// argument. Towers without a builder deal no damage.
    /// </summary>
    public void DealDamageToEnemiesInRange(Tower t, int damage) {
        TowerBuilder builder = t.towerBuilder;

        if (!builder) {
            return;
        }

        Vector3 position = t.gameObject.transform.position;
        float alertRadius = builder.TowerRange(t.TypeOfTower, false);

        DealDamageToEnemiesInRange(position, alertRadius, damage);
    }

    /// <summary>
    /// Damages every tracked enemy within range, inclusive, of point.
    /// </summary>
    public void DealDamageToEnemiesInRange(Vector3 point, float range, int damage) {
        int count = 0;

        if (!enemies.ResetEnumeration()) {
            return;
        }
        while (enemies.NextEnumeration()) {
            TrackedEnemy trackedEnemy = enemies.GetCurrentEnumeration() as TrackedEnemy;
            if (trackedEnemy == null) {
                continue;
            }

            Vector3 dist2 = trackedEnemy.enemy.gameObject.transform.position;
            dist2 -= point;

            float enemyDist = dist2.magnitude;
            if (enemyDist <= range) {
                trackedEnemy.enemy.DealDamage(damage);
            }
            count++;
        }
    }

    /// <summary>
    /// Sums curHealth of tracked enemies within range, inclusive. It returns 0 for an empty list.
    /// </summary>
    public int GetHitPointsWithinRange(Vector3 point, float range) {
        int hitpoints = 0;
        int count = 0;

        List l = enemies;
        if (!l.ResetEnumeration()) {
            return 0;
        }

        while (l.NextEnumeration()) {
            TrackedEnemy trackedEnemy = l.GetCurrentEnumeration() as TrackedEnemy;
            if (trackedEnemy == null) {
                continue;
            }

            Vector3 dist2 = trackedEnemy.enemy.transform.position;
            dist2 -= point;
            float enemyDist = dist2.magnitude;
            if (enemyDist <= range) {
                hitpoints += trackedEnemy.enemy.curHealth;
            }
            count++;
        }

        return hitpoints;
    }

    /// <summary>
    /// Tries each enemy inside towerRange as a blast center and returns the position with the most
    /// total health within bombRange. It returns null when there are no candidates or every total
    /// is 0, and ties keep the first candidate.
    /// </summary>
    public Vector3? GetBombMostDamagePoint(Tower t, float towerRange, float bombRange) {
        if (!enemies.ResetEnumeration()) {
            Vector3? result = null;
            return result;
        }

        Vector3 position = t.transform.position;

        Vector3? best = null;
        int numHit = 0;
        // Positions are collected first because GetHitPointsWithinRange resets the same list's
        // enumeration cursor, which would disturb a loop nested inside this walk.
        List<Vector3> candidates = new List<Vector3>();

        while (enemies.NextEnumeration()) {
            TrackedEnemy trackedEnemy = enemies.GetCurrentEnumeration() as TrackedEnemy;
            if (trackedEnemy == null) {
                continue;
            }

            Vector3 dist2 = trackedEnemy.enemy.transform.position;
            Vector3 delta = dist2 - position;
            float enemyDist = delta.magnitude;

            if (enemyDist <= towerRange) {
                candidates.Add(trackedEnemy.enemy.transform.position);
            }
        }
        foreach (Vector3 candidate in candidates) {
            int totHit = GetHitPointsWithinRange(candidate, bombRange);
            if (totHit > numHit) {
                numHit = totHit;
                best = candidate;
            }
        }
        return best;
    }

    /// <summary>
    /// Editor-only: draws a magenta wire sphere of radius 2 around each tracked enemy while this
    /// object is selected.
    /// </summary>
    void OnDrawGizmosSelected () {
        Gizmos.color = Color.magenta;
        EnumerateEnemies((enemy) => {
            Gizmos.DrawWireSphere(enemy.gameObject.transform.position, 2f);
            return true;
        });
    }
}
