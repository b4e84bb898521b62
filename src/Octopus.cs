/*
 * Runs a tower that attacks enemies with its inner fish model, timed events and coroutines. Update
 * starts actions only when the tower is Ready and attackState is None. It first serves one queued
 * request (ink, sea star, sell, upgrade); otherwise it calls Attack, which starts a ride sequence
 * at currentStage 0 and a grab sequence at stages 1 and 2. The ride steps through its states in
 * LateUpdate and pins the fish at lastPos so animation cannot move it. The grab redirects the
 * enemy to an arm, then eats or slams it. CooldownManager slots 0, 1 and 2 gate attack, ink and
 * sea star.
 */
using UnityEngine;
using System.Collections;
using Parse;

[AddComponentMenu("SelviRo/In-Game/Tower/Octopus")]
public class Octopus : Tower {
    /// <summary>
    /// Holds one pending request, served by Update once the tower is Ready and idle. Ink and Star
    /// stay set until their action clears them; Sell and Upgrade are cleared as soon as they run.
    /// </summary>
    public enum ActionQueue {
        Ink,
        Sell,
        Upgrade,
        None,
        Star,
    };
    public GameObject inkObject;
    public GameObject seaStarObject;
    /// <summary>
    /// ProcessAttackState steps Lifting, SwimmingToTarget, RidingTarget, SwimmingToBase and
    /// Settling each frame. SprayingInk, Grabbing and Throwing only mark the tower busy until a
    /// timed event or coroutine sets the state back to None. Any value but None keeps Update from
    /// starting another action.
    /// </summary>
    public enum AttackState {
        SwimmingToTarget, RidingTarget, SwimmingToBase, SprayingInk, None,
        Lifting, 
        Settling,
        Throwing,
        Grabbing,
    };
    public AttackState attackState = AttackState.None;
    public ActionQueue actionQueue = ActionQueue.None;
    public bool DEBUG = false;

    public GameObject dustCloudPrefab;

    //Private Vars
    private float threshold = 0.3f; //angle need to look at target before attacking
    /// <summary>
    /// Distance from fish to target below which StateSwimmingToTarget switches to RidingTarget; the
    /// target point sits one unit above the enemy.
    /// </summary>
    private float latchThreshold = 0.5f;    //distance that counts as "latched"
    /// <summary>
    /// Scales the Lerp fraction in RotateToFaceTarget. At 60 frames per second and game speed 1,
    /// the fish closes 6/60 = 0.1 of its remaining turn each frame.
    /// </summary>
    private float rotationSpeed = 6.0f;
    /// <summary>
    /// Fish travel speed in units per second before game-speed scaling; at 60 frames per second and
    /// speed 1, StateSwimmingToTarget moves the fish about 0.13 units per frame.
    /// </summary>
    private float movementSpeed = 8.0f;
    private float maxGrabDistance = 1.5f;
    /// <summary>
    /// Rotation left by the previous RotateToFaceTarget call, used as the Lerp start so each frame
    /// eases on from where the fish was last pointed.
    /// </summary>
    private Quaternion? lastRot = null;
    /// <summary>
    /// While this is non-null, LateUpdate writes it back into the fish each frame and overrides the
    /// animation; StateSettling sets it to null to hand the fish back. RotateToFaceTarget reads it
    /// and needs it set.
    /// </summary>
    private Vector3? lastPos = null;
    /// <summary>
    /// Enemy position from the previous riding frame; the change since then is added to the fish so
    /// the fish moves with the enemy.
    /// </summary>
    private Vector3 lastEnemyPos = Vector3.zero;
    /// <summary>
    /// Where the fish was when RideCrab began. Lifting and returning aim three units above it;
    /// settling aims at it exactly.
    /// </summary>
    private Vector3 fishStartingPos = Vector3.zero;
    /// <summary>
    /// Arm chosen by FindLeadingEnemy. It picks the attach point and clip in WaitForGrab, GrabCrab
    /// and Slam, and is reset to Other when a grab or slam finishes.
    /// </summary>
    private EnemyController.EnemySide currentSide = EnemyController.EnemySide.Other;
    /// <summary>
    /// Created by the first GrabAndEat and moved to searchAttach on later grabs.
    /// </summary>
    private Waypoint[] tentaclewp;
    private Transform crabAttachLeft;
    private Transform crabAttachRight;
    private Transform crabAttachCenter;
    /// <summary>
    /// Hand the current sea star launches from; ThrowSeaStar sets it and ReleaseStar reads it.
    /// </summary>
    private Transform starAttach;
    private Transform starAttachLeft;
    private Transform starAttachRight;
    /// <summary>
    /// Arm attach point picked together with currentSide in FindLeadingEnemy; GrabAndEat redirects
    /// the enemy here.
    /// </summary>
    private Transform searchAttach;

    /// <summary>
    /// CooldownManager.AddCooldown uses this value's name to pick the tower database subtable. The
    /// slot 0, 1 and 2 cooldowns therefore come from its cooldown0, cooldown1 and cooldown2
    /// entries, defaulting to 2 seconds.
    /// </summary>
    public override Tower.TowerType TypeOfTower {
        get {
            return Tower.TowerType.Octopus;
        }
    }

    //Start is called before the first frame update
    void Start()
    {
       // Only logs; the tower keeps running.
       if (!inkObject)
            Debug.LogError("Octopus:inkObject is null. Please assign.");

       if (!seaStarObject)
           Debug.LogError("Octopus:seaStarObject is null. Please assign.");
    }

    /// <summary>
    /// Eases the fish toward facing target, adding offset in degrees to the look rotation's Euler
    /// angles to suit the model. The direction is lastPos minus target, which points away from the
    /// target, so lastPos must hold a value. The Lerp factor deltaTime * rotationSpeed * GameSpeed
    /// gives an easing that slows as the fish nears its goal.
    /// </summary>
    private void RotateToFaceTarget(Vector3 target, Vector3 offset)
    {
        if (!fish)
            return;

        // On the first call, easing starts from the fish's current rotation.
        if (lastRot == null)
            lastRot = fish.rotation;

        //get orientation aimed at target
        Quaternion q = Quaternion.LookRotation (lastPos.Value - target);
        q.eulerAngles = q.eulerAngles + offset;
        //perform a smooth rotation
        Quaternion q2 = Quaternion.Lerp(lastRot.Value, q, Time.deltaTime * rotationSpeed * GameState.Instance.GameSpeed);
                            
        //point fish at target
        fish.rotation = q2;
         
        //set lastRot
        lastRot = fish.rotation;

        // Recorded here as well, so the next call measures from where the fish is now.
        lastPos = fish.position;
    }
    void RotateToFaceTarget(Vector3 target) {
        RotateToFaceTarget(target, Vector3.zero);
    }

    // Update is called once per frame
    void Update() {
        // Keeps clip playback in step with game speed every frame, so a game speed of 2 plays
        // clips twice as fast.
        foreach(AnimationState state in towerObject.animation)
            state.speed = GameState.Instance.GameSpeed;

        // FindSpecialTransforms is retried every frame until the fish is found; until then Update
        // stops here.
        if (fish == null)  {
            FindSpecialTransforms();
        }

        //internal fish didn't get found.
        if (fish == null) {
            Debug.Log("Fish Is Null!");
            return;
        }
        
        //Start on Idle animation if you aren't playing something else
        if (!towerObject.animation.isPlaying) {
            // Idle restarts only when no clip plays, so attack clips run to their end.
            towerObject.animation.Play("idle1");
        }

        // New actions start only when the tower is Ready and no attack sequence is running. A
        // queued request takes priority over the normal attack.
        if (state == TowerState.Ready && attackState == AttackState.None) {
            switch (actionQueue) {
                // Ink stays queued until InkAnimationFinished clears it; meanwhile the SprayingInk
                // state keeps Update from calling Ink again.
                case ActionQueue.Ink: {
                    this.Ink();
                    return;
                }
                // The Star request is cleared only when a throw starts. While the star cools down
                // or no target is in range, Update returns here each frame and makes no normal
                // attack.
                case ActionQueue.Star: {
                    ThrowSeaStar();
                    return;
                }
                // Both overrides go straight to the base method here, since attackState is None.
                case ActionQueue.Sell: {
                    StartSelling();
                    actionQueue = ActionQueue.None;
                    return;
                }
                case ActionQueue.Upgrade: {
                    StartUpgrading();
                    actionQueue = ActionQueue.None;
                    return;
                }
                case ActionQueue.None: {
                    Attack();
                    break;
                }
            }
        }
        
    }
    
    /// <summary>
    /// Keeps currentEnemy unless it is null, in which case FindEnemy supplies one. At RealStage 1
    /// the tower claims its enemy through Attacker and drops any enemy another tower has claimed. A
    /// dropped enemy is looked up again on a later call.
    /// </summary>
    void UpdateEnemy() {
        //get enemy to attack
        if (currentEnemy == null) {
            currentEnemy = FindEnemy(); //find one
            if (RealStage == 1 && currentEnemy != null) {
                currentEnemy.Attacker = this;
            }
        }

        //check to see if someone else is attacking our enemy
        if (RealStage == 1 && currentEnemy != null && currentEnemy.Attacker != this) {
            currentEnemy = null;    //if someone else is attacking it, null it out and it'll happen again next update
        }
    }

    /// <summary>
    /// When UpdateEnemy replaces or drops the enemy, the previous one is told to resume its path,
    /// so an enemy sent toward an arm goes back to walking.
    /// </summary>
    public override void Attack() {
        Enemy last = currentEnemy;
        UpdateEnemy();
        if (last != currentEnemy && last != null) {
            last.ResumePath();
        }
        
        // Stage 0 rides the enemy, and stages 1 and 2 grab it with an arm. Any other stage value
        // does nothing.
        switch (currentStage) {
            case (0): {
                RideCrab();
                break;
            }
            case (1): 
            case (2): {
                GrabAndEat();
                break;
            }
        }
    }

    /// <summary>
    /// Outside stage 0, searches in up to four passes and returns the nearest fit from the first
    /// pass that finds any. Pass 0 takes crabs with eggs, pass 1 any enemy with eggs, pass 2 crabs,
    /// and pass 3 any enemy. Besides returning the enemy, it sets searchAttach and currentSide to
    /// the chosen arm, which GrabAndEat and WaitForGrab then use.
    /// </summary>
    public override Enemy FindLeadingEnemy() {
        if (currentStage == 0) {
            //the first stage has a different way of doing this.
            return base.FindLeadingEnemy();
        }
        if (enemyList == null) {
            return null;
        }
        Enemy leaderLeft = null, leaderRight = null, leaderCenter = null;
        float dLeft = float.MaxValue, dRight = float.MaxValue, dCenter = float.MaxValue;
        for (int pass = 0; pass < 4; pass++) {
            float distanceToEnemy = float.MaxValue;
            foreach (Enemy enemy in enemyList) {
                // Passes 0 and 1 skip enemies without eggs; every pass skips enemies already under
                // attack.
                if (enemy == null || ((pass < 2) && (enemy.NumberOfEggs == 0)) || enemy.IsAttacked) {
                    continue;
                }
                if ((pass == 0 || pass == 2) && enemy.Species != Enemy.EnemySpecies.Crab) {
                    //only general class enemies on the first pass
                    continue;
                }

                // Uses the same damage rule as GrabAndEat: full damage against crabs, 75%
                // otherwise. slam is true when one bite can't kill; for example, damage 20 against
                // a non-crab becomes 15, so an enemy with 18 health means slam.
                int towerDamage = towerBuilder.TowerDamage(Tower.TowerType.Octopus, false);
                if (enemy.Species != Enemy.EnemySpecies.Crab) {
                    towerDamage = (int) (towerDamage * 0.75f);
                }
                bool slam = enemy.curHealth > towerDamage;

                // Each arm takes an enemy headed toward it (dot above 0.7) that is more than Speed
                // * 1.45 away, so WaitForGrab can still see it cross its grab distance. With Speed
                // 2, the enemy must be over 2.9 units off. Side arms take only enemies that can be
                // eaten; the center arm also takes slam targets.
                if (IsFacingPoint(enemy, crabAttachLeft.position, out distanceToEnemy, 0.7f)) {
                    if (!slam && enemy.Speed*1.45f < distanceToEnemy && distanceToEnemy < dLeft) {
                        dLeft = distanceToEnemy;
                        leaderLeft = enemy;
                    }
                }
                if (IsFacingPoint(enemy, crabAttachRight.position, out distanceToEnemy, 0.7f)) {
                    if (!slam && enemy.Speed*1.45f < distanceToEnemy && distanceToEnemy < dRight) {
                        dRight = distanceToEnemy;
                        leaderRight = enemy;
                    }
                }
                if (IsFacingPoint(enemy, crabAttachCenter.position, out distanceToEnemy, 0.7f)) {
                    if ((enemy.Speed*1.45f) < distanceToEnemy && distanceToEnemy < dCenter) {
                        dCenter = distanceToEnemy;
                        leaderCenter = enemy;
                    }
                }
            }
            // The nearest arm wins. Ties go to left, then right, because only a strictly smaller
            // distance replaces the choice. An arm with no enemy keeps float.MaxValue, so it can't
            // win.
            if (leaderLeft != null || leaderRight != null || leaderCenter != null) {
                Enemy leader = leaderLeft;
                distanceToEnemy = dLeft;
                searchAttach = crabAttachLeft;
                currentSide = EnemyController.EnemySide.Left;
                if (leaderRight != null && dRight < distanceToEnemy) {
                    searchAttach = crabAttachRight;
                    leader = leaderRight;
                    distanceToEnemy = dRight;
                    currentSide = EnemyController.EnemySide.Right;
                }
                if (leaderCenter != null && dCenter < distanceToEnemy) {
                    leader = leaderCenter;
                    searchAttach = crabAttachCenter;
                    currentSide = EnemyController.EnemySide.Center;
                }
                return leader;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns true when the dot product of the enemy's forward direction and the direction to
    /// point exceeds minAngle. That value is a cosine, not an angle: 0.7 admits headings within
    /// about 45.6 degrees. distance is set even when the result is false.
    /// </summary>
    bool IsFacingPoint(Enemy e, Vector3 point, out float distance, float minAngle) { 
        Vector3 toTarget = point - e.transform.position;
        distance = toTarget.magnitude;
        Vector3 normalized = Vector3.Normalize (toTarget);
        float dotFigure = Vector3.Dot (e.gameObject.transform.forward, normalized);
        if (dotFigure >  minAngle) {
            //enemy is headed towards this tower
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only queues the request; Update runs it once the tower is Ready and idle. Numbers other than
    /// 2 and 3 are ignored.
    /// </summary>
    public override void SpecialAttack (int attackNumber) {
        switch (attackNumber) {
            case (2): {
                actionQueue = ActionQueue.Ink;
                break;
            }
            case (3): {
                actionQueue = ActionQueue.Star;
                break;
            }
        }
    }
    /// <summary>
    /// While an attack sequence runs, the upgrade is queued instead, and at RealStage 1 the fish
    /// heads home at once. Clearing the enemy's Attacker makes the next UpdateEnemy at RealStage 1
    /// drop it.
    /// </summary>
    public override void StartUpgrading() {
        if (attackState == AttackState.None) {
            base.StartUpgrading();  //we're in neutral or floater state so we can start upgrading
        } else {
            if (RealStage == 1) {
                attackState = AttackState.SwimmingToBase;   //if we're upgrading at this stage, don't stop in the middle
            }
            //we are doing something useful so wait until we're finished attacking
            actionQueue = ActionQueue.Upgrade;
            if (currentEnemy != null) {
                currentEnemy.Attacker = null;   //so we can stop attacking
            }
        }

    }

    /// <summary>
    /// Queues the sale the same way as StartUpgrading, but leaves the enemy's Attacker as it is.
    /// </summary>
    public override void StartSelling() {
        if (attackState == AttackState.None) {
            base.StartSelling();    //we're neutral or floater state, sell this
        } else {
            if (RealStage == 1) {
                attackState = AttackState.SwimmingToBase;   //if we're selling at this stage, don't stop in the middle
            }
            actionQueue = ActionQueue.Sell;
        }
    }

    /// <summary>
    /// Picks the arm and hand transforms from the tower model by child name. A name that does not
    /// appear leaves its field as it was, and later grab, slam and throw code reads these positions
    /// directly.
    /// </summary>
    public override void FindSpecialTransforms () {
        base.FindSpecialTransforms ();
        
        //Find special transforms in subObject
        Component[] componentList = towerObject.GetComponentsInChildren (typeof (Transform));

        foreach (Transform tr in componentList) {
            //containers
            switch (tr.name) {
                case ("attach_crab_left"): {
                    crabAttachLeft = tr;
                    break;
                }
                case ("attach_crab_middle"): {
                    crabAttachCenter = tr;
                    break;
                }
                case ("attach_crab_right"): {
                    crabAttachRight = tr;
                    break;
                }
                case ("starfish_left"): {
                    starAttachLeft = tr;
                    break;
                }
                case ("starfish_right"): {
                    starAttachRight = tr;
                    break;
                }
            }
        }
    }
    
    
    /// <summary>
    /// Does nothing while slot 0 cools down or when there is no enemy. Otherwise it sends the enemy
    /// toward the arm chosen by FindLeadingEnemy, decides between grab and slam with the same
    /// damage rule, and hands over to the WaitForGrab coroutine. The Grabbing state stops Update
    /// from starting anything else until the sequence ends.
    /// </summary>
    void GrabAndEat() {
        if (CooldownManager.Instance.IsOnCooldown(this, 0)) {
            return;
        }
        if (currentEnemy == null) {
            return;
        }
        // The waypoint object is made on the first grab and reused afterward.
        if (tentaclewp == null) {
            GameObject pos = new GameObject();
            pos.transform.position = searchAttach.position;
            Waypoint wp = pos.AddComponent(typeof(Waypoint)) as Waypoint;
            tentaclewp = new Waypoint[] { wp };
        }
        else { //Move the position back to the search tag
            tentaclewp[0].transform.position = searchAttach.position;
        }
        int towerDamage = towerBuilder.TowerDamage(Tower.TowerType.Octopus, false);
        if (currentEnemy.Species != Enemy.EnemySpecies.Crab) {
            towerDamage = (int) (towerDamage * 0.75f);
        }
        bool slam = currentEnemy.curHealth > towerDamage;
        currentEnemy.RedirectPath(searchAttach.position);
        StartCoroutine("WaitForGrab", slam);
        attackState = AttackState.Grabbing;
        
        return;
    }
    
    //Waits until the enemy is close enough to the crab "arms", then grabs or slams it
    IEnumerator WaitForGrab(bool slam) {
        Vector3 pos = Vector3.zero;
        string animName = string.Empty;
        float startDist = 0;
        float dist = 0;
        float lastDist = float.MaxValue;
        switch (currentSide) {
            case (EnemyController.EnemySide.Left): {
                pos = crabAttachLeft.position;
                animName = "attackLeft";
                break;
                
            }
            case (EnemyController.EnemySide.Center): {
                pos = crabAttachCenter.position;
                // Only the center arm has a smash clip; FindLeadingEnemy gives the side arms only
                // grab targets.
                if (slam) {
                    animName = "attackSmash";
                }
                else {
                    animName = "attackForward";
                }
                break;
                
            }
            case (EnemyController.EnemySide.Right): {
                pos = crabAttachRight.position;
                animName = "attackRight";
                break;
                
            }
        }
        if (slam) {
            startDist = currentEnemy.Speed * 0.8f;
        } else {
            startDist = currentEnemy.Speed * 1.45f;
        }
        while(true) {
            // Ends the coroutine when the enemy is gone or no longer moving, which frees the tower
            // for its next attack.
            if (currentEnemy == null || currentEnemy.state != Enemy.enemyState.Moving) {
                //enemy has been eaten
                //nothing to do here
                attackState = AttackState.None;
                yield break;          
            }

            // Copies the enemy's height so only horizontal distance counts.
            pos.y = currentEnemy.transform.position.y;
            dist = (pos - currentEnemy.transform.position).magnitude;
            if (dist <= startDist) {
                if (towerObject.animation[animName] != null) {
                    towerObject.animation[animName].wrapMode = WrapMode.ClampForever;
                    towerObject.animation.CrossFade(animName);
                }
                if (!slam) {
                    LevelState.Instance.AddEvent(1.45f, GrabCrab);
                }
                else { 
                    LevelState.Instance.AddEvent(0.8f, Slam);
                }
                // Slot 0 cools down for the clip's length, which stops GrabAndEat from starting
                // another grab meanwhile.
                CooldownManager.Instance.AddCooldown(this, 0, towerObject.animation[animName].length);
                break;
            }

            // An enemy moving away and more than Speed * 3 off (6 units at Speed 2) is let go.
            // With currentEnemy null, the check at the top ends the coroutine on the next frame.
            bool movingTowardTower = EnemyController.EnemyMovingTowardsTower(currentEnemy, transform);
            float maxDistance = currentEnemy.Speed*3.0f;
            if (!movingTowardTower && dist > maxDistance) {
                //we can't reach this enemy
                //shake loose the enemy and finish the coroutine
                currentEnemy.ResumePath();
                currentEnemy = null;
            }

            yield return 0;     //wait for next frame
        }
    }

    /// <summary>
    /// Runs 1.45 after the grab starts. If the enemy is gone or no longer moving, it only resets
    /// the grab state. Otherwise it takes the enemy out of play, parents it to the arm 0.7 units
    /// along the arm's local z axis, and starts ShrinkEnemy, which ends the sequence.
    /// </summary>
    private void GrabCrab() {
        if (currentEnemy == null || currentEnemy.state != Enemy.enemyState.Moving) {
            currentEnemy = null;
            currentSide = EnemyController.EnemySide.Other;
            attackState = AttackState.None;
            return;
        }
        //appear to be picked up by the crab arm on the current side
        currentEnemy.RemoveFromPlay();
        switch (currentSide) {
            case (EnemyController.EnemySide.Center): {
                currentEnemy.transform.parent = crabAttachCenter;
                break;
            }
            case (EnemyController.EnemySide.Left): {
                currentEnemy.transform.parent = crabAttachLeft;
                break;
            }
            case (EnemyController.EnemySide.Right): {
                currentEnemy.transform.parent = crabAttachRight;
                break;
            }
        }
        Vector3 pos = new Vector3(0.0f, 0.0f, 0.7f);
        currentEnemy.transform.localPosition = pos;
        currentEnemy.PickedUp();

        StartCoroutine("ShrinkEnemy");


    }
    /// <summary>
    /// Rests any FishBehavior, then scales the enemy from its current size to half size over 0.77 /
    /// GameSpeed seconds (0.385 at speed 2) and calls FinishChew. It reads currentEnemy every
    /// frame, so that field has to stay set until it ends.
    /// </summary>
    IEnumerator ShrinkEnemy() {
        FishBehavior fb = currentEnemy.GetComponent<FishBehavior>();
        if (fb) {
            fb.state = FishBehavior.State.Rest;
        }
        Timers.LerpVector shrinkTimer = new Timers.LerpVector(currentEnemy.transform.localScale, new Vector3(0.5f, 0.5f, 0.5f), 0.77f/GameState.Instance.GameSpeed);
        shrinkTimer.StartTimer();
        while (!shrinkTimer.IsDone) {
            currentEnemy.transform.localScale = shrinkTimer.Position;
            yield return 0;
        }
        FinishChew();
    }

    /// <summary>
    /// Detaches and destroys the eaten enemy, then clears the target, arm and attack state so
    /// Update can start the next attack.
    /// </summary>
    void FinishChew() {
        currentEnemy.transform.parent = null;
        Destroy(currentEnemy.gameObject);
        currentEnemy = null;
        currentSide = EnemyController.EnemySide.Other;
        attackState = AttackState.None;
    }
    /// <summary>
    /// Runs 0.8 after the grab starts. Damage comes from the Octopus table: slamDamage2 (default
    /// 10) at RealStage 2, slamDamage3 (default 15) at RealStage 3, and 10 otherwise. It is cut to
    /// 75% with truncation for non-crabs, so 15 becomes 11. The enemy then resumes its path.
    /// </summary>
    void Slam() {
        if (currentEnemy == null || currentEnemy.state != Enemy.enemyState.Moving) {
            currentEnemy = null;
            currentSide = EnemyController.EnemySide.Other;
            attackState = AttackState.None;
            return;
        }
        int damage = 10;
        Database db = GameState.Instance.TowerDB.GetSubDB("Octopus", false);
        if (currentSide == EnemyController.EnemySide.Center) {
            if (dustCloudPrefab != null) {
                GameObject.Instantiate(dustCloudPrefab, crabAttachCenter.position, dustCloudPrefab.transform.rotation);
            }
        }
        if (currentSide == EnemyController.EnemySide.Left) {
            if (dustCloudPrefab != null) {
                GameObject.Instantiate(dustCloudPrefab, crabAttachLeft.position, dustCloudPrefab.transform.rotation);
            }
        }
        if (currentSide == EnemyController.EnemySide.Right) {
            if (dustCloudPrefab != null) {
                GameObject.Instantiate(dustCloudPrefab, crabAttachRight.position, dustCloudPrefab.transform.rotation);
            }
        }
        if (RealStage == 2) {
            damage = db.GetIntValue("slamDamage2", 10);
        }
        else if (RealStage == 3) {
            damage = db.GetIntValue("slamDamage3", 15);
        }
        towerObject.animation.CrossFade("idle1");
        if (currentEnemy.Species != Enemy.EnemySpecies.Crab) {
            //deal less damage on special enemies
            damage = (int) (damage * 0.75f);
        }
        currentEnemy.DealDamage(damage);
        currentEnemy.ResumePath();
        
        currentEnemy = null;
        currentSide = EnemyController.EnemySide.Other;
        attackState = AttackState.None;
        
        return;
    }
    
    
    /// <summary>
    /// Starts the stage 0 ride. Storing the fish position in lastPos makes LateUpdate pin the fish
    /// there, fishStartingPos is kept as home, and Lifting hands control to ProcessAttackState.
    /// </summary>
    void RideCrab() {
        if (currentEnemy == null) {
            return;
        }
        lastPos = fish.position;
        fishStartingPos = fish.position;
        attackState = AttackState.Lifting;
        if (towerObject.animation != null && towerObject.animation["swim"] != null) {
            towerObject.animation.CrossFade("swim");
        }
        
    }

    /// <summary>
    /// Sprays 0.25 after starting and finishes after the ink clip's length, or after 3 seconds when
    /// there is no clip. The slot 1 cooldown uses cooldown1 from the tower table. SprayingInk makes
    /// LateUpdate skip ProcessAttackState and keeps Update waiting.
    /// </summary>
    void Ink() {
        attackState = AttackState.SprayingInk;
        float endDelay = 3.0f;
        if (towerObject.animation["attackInk"] != null) {
            // StopAll fades out every other clip, so the ink clip replaces any attack pose.
            towerObject.animation.CrossFade("attackInk", 0.1f, PlayMode.StopAll);
            endDelay = towerObject.animation["attackInk"].length;
        }
        LevelState.Instance.AddEvent(0.25f, SprayInk); //go right off the bat
        LevelState.Instance.AddEvent(endDelay, InkAnimationFinished);
        CooldownManager.Instance.AddCooldown(this, 1);
    }

    /// <summary>
    /// Spawns the ink at the fish, facing opposite the tower's forward and parented to the tower,
    /// and plays the tower's own particle system if it has one.
    /// </summary>
    void SprayInk() {
        Quaternion rot = transform.rotation;
        rot.SetLookRotation(-transform.forward, transform.up );
        GameObject spray = Instantiate(inkObject, fish.transform.position, rot) as GameObject;
        spray.transform.parent = transform;
        if (particleSystem) { particleSystem.Play(); }
    }
    /// <summary>
    /// Clearing the Ink request here is what stops Update from spraying again.
    /// </summary>
    void InkAnimationFinished() {
        Debug.Log("Ink Finished");
        if (towerObject.animation["idle1"] != null) {
            towerObject.animation.Play("idle1");
        }
        attackState = AttackState.None;
        if (actionQueue == ActionQueue.Ink) {
            actionQueue = ActionQueue.None;
        }
    }

    /// <summary>
    /// Picks the lead enemy within seastarThrowRange (default 15) and throws with the
    /// opposite-named hand: right or center targets get the left hand, left targets the right hand.
    /// ReleaseStar fires 1.3 later, and Throwing keeps Update idle meanwhile. Returning early
    /// leaves the Star request queued.
    /// </summary>
    void ThrowSeaStar() {
        if (CooldownManager.Instance.IsOnCooldown(this, 2)) {
            return;
        }
        Database db = GameState.Instance.TowerDB.GetSubDB("octopus", false);
        float throwRange = db.GetFloatValue("seastarThrowRange", 15.0f);
        currentEnemy = EnemyController.Instance.GetLeadEnemy(this, throwRange, null);
        if (currentEnemy == null) {
            return;
        }
        float distance = (transform.position - currentEnemy.transform.position).magnitude;
        if (distance > throwRange) { //shouldn't be necessary, but just in case
            return;
        }
        EnemyController.EnemySide side = EnemyController.Instance.GetEnemySide(transform.position, currentEnemy.transform.position, 0.0f);
        switch (side) {
            case (EnemyController.EnemySide.Right):
            case (EnemyController.EnemySide.Center): {
                towerObject.animation["throwStarLeft"].wrapMode = WrapMode.ClampForever;
                towerObject.animation.CrossFade("throwStarLeft");
                starAttach = starAttachLeft;
                break;
            }
            case (EnemyController.EnemySide.Left): {
                towerObject.animation["throwStarRight"].wrapMode = WrapMode.ClampForever;
                towerObject.animation.CrossFade("throwStarRight");
                starAttach = starAttachRight;
                break;
            }
        }
        LevelState.Instance.AddEvent(1.3f, ReleaseStar);
        actionQueue = ActionQueue.None;
        attackState = AttackState.Throwing;
    }
    /// <summary>
    /// Spawns the star at the chosen hand and launches it at the target. The star cooldown (slot 2,
    /// from cooldown2) starts here, at release, not when the throw began.
    /// </summary>
    void ReleaseStar() {
        GameObject star = Instantiate(seaStarObject) as GameObject;
        star.transform.position = starAttach.position;
        SeaStar ss = star.GetComponent(typeof(SeaStar)) as SeaStar;
        if (!ss) {
            Debug.LogError("SeaStarObject on octopus has no SeaStar Script");
            return;
        }
        ss.Launch(currentEnemy);
        CooldownManager.Instance.AddCooldown(this, 2);
        currentEnemy = null;
        attackState = AttackState.None;
    }
    
    //Called after other objects finish animating
    void LateUpdate() {
        if (lastPos != null) {
            //we're not done so don't let the animation decide where we are 
            fish.position = lastPos.Value;
        }
        if (attackState != AttackState.None && attackState != AttackState.SprayingInk) {
            ProcessAttackState();
        }
    }

    //Handles updating octopus during certain attacks that need events
    void ProcessAttackState() {
        // Only the ride states move the fish; Grabbing and Throwing fall through with no work.
        switch (attackState) {
            case (AttackState.Lifting): {
                StateLifting();
                break;
            }
            case (AttackState.SwimmingToTarget): {
                StateSwimmingToTarget();
                break;
            }
            case (AttackState.RidingTarget): {
                StateRidingTarget();
                break;
            }
            case (AttackState.SwimmingToBase): {
                StateSwimmingToBase();
                break;
            }
            case (AttackState.Settling): {
                StateSettling();
                break;
            }
        }
    }

    /// <summary>
    /// Raises the fish to three units above fishStartingPos, for example from (0,0,0) to (0,3,0),
    /// then switches to SwimmingToTarget. AnimateToPoint returns false on arrival. newPos only
    /// takes effect when LateUpdate applies lastPos on the next frame.
    /// </summary>
    void StateLifting() {
        if (!towerObject.animation.IsPlaying("swim")) {
            towerObject.animation.CrossFade("swim");
        }
        if (fish != null) {
            Vector3 target = fishStartingPos;
            target.y += 3.0f;
            Vector3 newPos;
            bool moving = Utils.AnimateToPoint(fish.position, target, movementSpeed * GameState.Instance.GameSpeed, out newPos);
            if (!moving) {
                //we are at where we need to be
                attackState = AttackState.SwimmingToTarget;
            }
            //lastPos should be updated to reflect the new calculated position
            lastPos = newPos;
        }
    }
    //some attacks need to do stuff as the octopus is moving around to a new place
    void StateSwimmingToTarget() {
        if (!towerObject.animation.IsPlaying("swim")) {
            towerObject.animation.CrossFade("swim");
        }
        if ((currentEnemy != null) && (currentEnemy.state == Enemy.enemyState.Moving)) {
            Vector3 targetPoint = currentEnemy.transform.position + new Vector3(0, 1, 0);
            if (fish != null) {
                Vector3 velocity = (targetPoint - fish.position).normalized;
                velocity *= movementSpeed * GameState.Instance.GameSpeed;
                velocity *= Time.deltaTime; //apply change so frame doesn't alter speed
                fish.position += velocity;
                lastPos = fish.position;
            }
            
            RotateToFaceTarget(currentEnemy.transform.position, new Vector3(180.0f, 0, 180.0f)); //face target for chomping

            float distance = (fish.position - targetPoint).magnitude; //get the distance per-frame
            if (distance < latchThreshold) {
                attackState = AttackState.RidingTarget;
                // Because the riding offset starts from here, the first riding frame adds only the
                // enemy's movement since the latch.
                lastEnemyPos = currentEnemy.transform.position; //set last enemy pos so we catch the enemy when it moves
            }
        }
        else {
            currentEnemy = null;
            attackState = AttackState.SwimmingToBase;
        }
    }
    //position relative to targetenemy
    //Keep it there while the animation finishes
    void StateRidingTarget() {
        if (!towerObject.animation.IsPlaying("chew")) {
            towerObject.animation.CrossFade("chew");
        }
        if ((currentEnemy != null) && (currentEnemy.state == Enemy.enemyState.Moving)) {
            //enemy is alive so we can keep latching on to it
            Vector3 offset = currentEnemy.transform.position - lastEnemyPos;
            fish.position = fish.position + offset;
            lastEnemyPos = currentEnemy.transform.position;
            lastPos = fish.position;

            RotateToFaceTarget(currentEnemy.CurrentTargetPoint, new Vector3(-70.0f, 0, 180.0f)); //face target for chomping

            //attack
            if (!CooldownManager.Instance.IsOnCooldown(this, 0)) {
                int towerDamage = towerBuilder.TowerDamage(Tower.TowerType.Octopus, false);
                if (currentEnemy.Species != Enemy.EnemySpecies.Crab) {
                    towerDamage = (int) (towerDamage * 0.75f);
                }
                currentEnemy.DealDamage(towerDamage);
                CooldownManager.Instance.AddCooldown(this, 0);
            }
        }
        else {
            // If the enemy object still exists but has stopped moving, UpdateEnemy keeps it, and
            // StateSwimmingToTarget then drops it and sends the fish home. A null enemy is
            // replaced when FindEnemy finds one.
            UpdateEnemy();
            if (currentEnemy == null) {
                //we can stop immediately
                attackState = AttackState.SwimmingToBase;
            }
            else {
                attackState = AttackState.SwimmingToTarget;
            }
        }
    }
    //some attacks need to do stuff when the octopus has arrived somewhere
    void StateSwimmingToBase() {
        if (fish != null) {
            if (!towerObject.animation.IsPlaying("swim")) {
                towerObject.animation.CrossFade("swim");
            }
            Vector3 target = fishStartingPos;
            target.y += 3.0f;
            Vector3 newPos;
            bool moving = Utils.AnimateToPoint(fish.position, target, movementSpeed * GameState.Instance.GameSpeed, out newPos);
            if (!moving) {
                if (towerObject.animation["idle2"] != null) {
                    towerObject.animation.CrossFade("idle2");
                }
                attackState = AttackState.Settling;
            }
            RotateToFaceTarget(fishStartingPos, new Vector3(180.0f, 0, 180.0f)); //face fish starting position

            lastPos = newPos;
        }
    }
    /// <summary>
    /// Lowers the fish onto fishStartingPos. On arrival, clearing lastPos gives the fish back to
    /// the animation, and attackState None lets Update attack again.
    /// </summary>
    void StateSettling() {
        if (fish != null) {
            Vector3 newPos;
            bool moving = Utils.AnimateToPoint(fish.position, fishStartingPos, movementSpeed * GameState.Instance.GameSpeed, out newPos);
            if (!moving) {
                //we are at where we need to be, stop controlling the fish position
                attackState = AttackState.None;
                lastPos = null;
            }
            else {
                RotateToFaceTarget(fishStartingPos, new Vector3(0.0f, 180.0f, 180.0f)); //face fish starting position

                //lastPos should be updated to reflect the new calculated position
                lastPos = newPos;
            }
        }
    }
}
