/*
 * Runs a tower whose fish model swims out from its base, lunges at an enemy and swims back, driven
 * as a per-frame state machine. When the tower is ready and idle, Update picks the next step from
 * actionQueue (sell, upgrade, poison, frenzy or a plain attack) and sets attackState. LateUpdate
 * then advances attackState each frame. A lunge schedules AttackCrab, PoisonCrab or FrenzyEatCrab
 * with Invoke at half the lunge clip length, and those callbacks move the fish on to the next
 * target or back to base. The fish position is kept in lastPos and reapplied each LateUpdate, and
 * cooldown slot 0 holds back each new attack.
 */
using UnityEngine;

[AddComponentMenu("SelviRo/In-Game/Tower/Lionfish")]
public class Lionfish : Tower
{
    /// <summary>
    /// Holds a pending action until the fish is home and idle. Update clears Sell and Upgrade once
    /// it starts them. Poison stays set until PoisonCrab runs, and Frenzy stays set until
    /// FrenzyEatCrab ends the frenzy.
    /// </summary>
    public enum ActionQueue
    {
        None,
        Upgrade,
        Sell,
        Poison,
        Frenzy
    }

    /// <summary>
    /// Lunging and FrenzyLunging share StateLunging. They are left only when the callback scheduled
    /// by Invoke changes attackState.
    /// </summary>
    public enum AttackState
    {
        None,
        Lunging,
        SwimmingToTarget,
        SwimmingToBase,
        FrenzySwimmingToTarget,
        FrenzyLunging
    }

    public GameObject poisonPrefab;

    [HideInInspector]
    public AttackState attackState;

    [HideInInspector]
    public ActionQueue actionQueue;

    /// <summary>
    /// Speeds are in world units per second and are multiplied by Time.deltaTime. Swimming turns
    /// into a lunge within lungeThreshold of the target, and the return trip snaps home within
    /// baseThreshold.
    /// </summary>
    private float rotationSpeed = 6f;
    private float lungeSpeed = 35f;
    private float normalSpeed = 5f;
    private float lungeThreshold = 2f;
    private float baseThreshold = 0.3f;

    /// <summary>
    /// While lastPos is null, LateUpdate leaves the fish wherever it is. RotateToFaceTarget fills
    /// either value on first use.
    /// </summary>
    private Quaternion? lastRot;
    private Vector3? lastPos;
    private Vector3 fishStartingPos;

    /// <summary>
    /// Enemies whose baseHealth is at most crabEatThreshold are swallowed whole. crabEatStart and
    /// crabEatEnd bound the time window of the squeeze animation.
    /// </summary>
    private int crabEatThreshold;
    private float crabEatStart;
    private float crabEatEnd;

    private Vector3 chewStartPos;
    private Vector3 chewStartScale;

    private int frenzyEatCount;
    private int frenzyEatMax;

    /// <summary>
    /// Set on every frame of a swim toward a target, then read by StateLunging and by the Invoke
    /// callbacks.
    /// </summary>
    private bool canEatCrab;

    public override TowerType TypeOfTower { get { return TowerType.Lionfish; } }

    /// <summary>
    /// Does nothing while cooldown slot 0 is active. Otherwise it stores the fish's current
    /// position as the return point that StateSwimmingToBase heads for.
    /// </summary>
    public override void Attack ()
    {
        if (CooldownManager.Instance.IsOnCooldown (this, 0))
        {
            return;
        }

        if (fish != null)
        {
            lastPos = fish.position;
            fishStartingPos = fish.position;
        }
        else
        {
            Debug.LogError ("Trying to attack but fish is null!");
        }

        attackState = AttackState.SwimmingToTarget;
    }

    /// <summary>
    /// Only attack numbers 2 and 3 are handled. They queue the action rather than run it, so it
    /// starts on the next frame Update finds the tower ready and idle.
    /// </summary>
    public override void SpecialAttack (int attackNumber)
    {
        switch (attackNumber)
        {
            case 2:
                actionQueue = ActionQueue.Poison;
                break;
            case 3:
                actionQueue = ActionQueue.Frenzy;

                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Makes up to four passes with wider filters each time: shrimp carrying eggs, then any enemy
    /// carrying eggs, then any shrimp, then any enemy. For example, an egg-less shrimp near the end
    /// and a crab with eggs far back give nothing on pass 0, so pass 1 picks the crab. The base
    /// search runs only when no non-null enemy is found at all.
    /// </summary>
    public override Enemy FindLeadingEnemy ()
    {
        if (enemyList == null)
            return null;

        //search here for any egg type
        Enemy leader = null;
        for (int eggType = 0; eggType < 4; eggType++)
        {
            foreach (Enemy enemy in enemyList)
            {
                // Passes 0 and 1 accept only enemies with eggs.
                if (enemy == null || ((eggType < 2) && enemy.NumberOfEggs == 0))
                {
                    continue;
                }

                // Passes 0 and 2 accept only shrimp.
                if (eggType == 0 || eggType == 2)
                {
                    if (enemy.Species != Enemy.EnemySpecies.Shrimp)
                    {
                        continue;
                    }
                }

                // Within a pass the closest enemy to the end of the path wins; the first pass
                // that finds any leader ends the search, so broader passes cannot replace it.
                if( leader != null )
                {
                    if( leader.DistanceToEndOfPath > enemy.DistanceToEndOfPath )
                        leader = enemy;
                }
                else
                {
                    leader = enemy;
                }
            }

            if (leader != null)
                break;
        }

        if (leader != null)
        {
            return leader;
        }

        return base.FindLeadingEnemy ();
    }

    /// <summary>
    /// Selling is deferred so it cannot cut into a swim. Update later calls the base version once
    /// the fish is idle.
    /// </summary>
    public override void StartSelling ()
    {
        actionQueue = ActionQueue.Sell;
    }

    public override void StartUpgrading ()
    {
        actionQueue = ActionQueue.Upgrade;
    }

    /// <summary>
    /// Reads the per-frame eat limit and resets the counter, then looks for an edible enemy within
    /// tower range. If none is found it falls back to a plain attack while actionQueue stays
    /// Frenzy, so the frenzy is tried again on the next idle frame.
    /// </summary>
    private void Frenzy ()
    {
        frenzyEatMax = GameState.Instance.TowerDB.GetSubDB ("lionfish").GetIntValue ("frenzyeatmax", 5);
        frenzyEatCount = 0;
        //find an enemy to eat
        currentEnemy = EnemyController.Instance.GetEdibleEnemy (transform.position, towerBuilder.TowerRange(TowerType.Lionfish), crabEatThreshold);
        if (currentEnemy == null)
        {
            //just attack
            currentEnemy = FindEnemy ();
            Attack ();
        }
        else
        {
            if (fish != null)
            {
                lastPos = fish.position;
                fishStartingPos = fish.position;
            }

            Debug.Log ("Start Frenzy!");
            attackState = AttackState.FrenzySwimmingToTarget;
        }
    }

    /// <summary>
    /// If no enemy is found, actionQueue stays Poison and Update retries on every ready frame.
    /// Poison is only applied later if the target turns out too big to eat.
    /// </summary>
    private void Poison ()
    {
        currentEnemy = FindEnemy ();
        if (currentEnemy != null)
        {
            Attack ();
        }
    }

    /// <summary>
    /// Seeds the cached pose 3 units above the tower, so LateUpdate places the fish there from the
    /// first frame.
    /// </summary>
    public override void TowerBuilt ()
    {
        base.TowerBuilt ();

        lastPos = transform.position + Vector3.up * 3.0f;
        lastRot = Quaternion.Euler (-90, 0, 0);
    }

    private void Start ()
    {
        crabEatThreshold = GameState.Instance.TowerDB.GetSubDB ("lionfish").GetIntValue ("lungeeatthreshold", 8);
    }

    /// <summary>
    /// Animation playback follows GameSpeed. The fish transform is looked up again each frame until
    /// it is found.
    /// </summary>
    private void Update ()
    {
        foreach (AnimationState anim in towerObject.animation)
        {
            anim.speed = GameState.Instance.GameSpeed;
        }

        if (fish == null)
        {
            FindSpecialTransforms ();
        }
        
        if (fish == null)
        {
            Debug.Log ("Fish Is Null!");
            return;
        }

        // New actions start only when the fish is home (attackState None), so a queued sell or
        // upgrade waits for the current swim to finish.
        if (state == TowerState.Ready && attackState == AttackState.None)
        {
            //do the pending action
            switch (actionQueue)
            {
                case ActionQueue.Sell:
                    base.StartSelling ();
                    actionQueue = ActionQueue.None;
                    break;
                case ActionQueue.Upgrade:
                    base.StartUpgrading ();
                    actionQueue = ActionQueue.None;
                    break;
                case ActionQueue.Poison:
                    Poison ();
                    break;
                case ActionQueue.Frenzy:
                    Frenzy ();
                    break;
                // With nothing queued, each idle frame searches for an enemy and starts a plain
                // attack.
                case ActionQueue.None:
                default:
                    currentEnemy = FindEnemy ();
                    if (currentEnemy != null)
                    {
                        Attack ();
                    }
                    break;
            }
        }
    }

    private void LateUpdate ()
    {
        if (state != TowerState.Ready && state != TowerState.Attacking)
        {
            return;
        }

        // Reapplied after Update so the stored swim position, not the model's animated position,
        // decides where the fish is.
        if (lastPos != null && fish != null)
        {
            fish.position = (Vector3)lastPos;
        }

        if (attackState != AttackState.None)
        {
            ProcessAttackState ();
        }
        else if( actionQueue == ActionQueue.None )
        {
            if( currentEnemy != null )
                RotateToFaceTarget (currentEnemy.transform.position, new Vector3 (-90, 0, 0));
            else
                RotateToFaceTarget (transform.position + transform.forward * -10.0f, new Vector3 (-90, 0, 0));
        }
    }

    private void ProcessAttackState ()
    {
        switch (attackState)
        {
            case AttackState.SwimmingToTarget:
                StateSwimmingToTarget ();
                break;
            case AttackState.SwimmingToBase:
                StateSwimmingToBase ();
                break;
            case AttackState.Lunging:
                StateLunging ();
                break;
            case AttackState.FrenzySwimmingToTarget:
                StateFrenzySwimmingToTarget ();
                break;
            case AttackState.FrenzyLunging:
                StateLunging ();
                break;
        }

    }

    /// <summary>
    /// An enemy counts as edible when baseHealth is at most crabEatThreshold. With the default of
    /// 8, a baseHealth of 8 is eaten and 9 is not. The fish aims 1.5 units above the enemy at
    /// lungeSpeed times min(1.5, GameSpeed), so at GameSpeed 3 it moves 52.5 units per second.
    /// </summary>
    private void StateSwimmingToTarget ()
    {
        if (currentEnemy == null)
        {
            currentEnemy = FindEnemy ();
        }

        if (currentEnemy != null)
        {
            if (crabEatThreshold >= currentEnemy.baseHealth || Mathf.Approximately (crabEatThreshold, currentEnemy.baseHealth))
            {
                canEatCrab = true;
            }
            else
            {
                canEatCrab = false;
            }

            if (!towerObject.animation.IsPlaying ("swim"))
            {
                towerObject.animation.Play ("swim");
            }


            Vector3 target = currentEnemy.transform.position;
            target.y += 1.5f;

            if (fish != null)
            {
                Vector3 dir = target - fish.position;
                dir = dir.normalized;
                dir *= lungeSpeed * Mathf.Min (1.5f, GameState.Instance.GameSpeed);
                dir *= Time.deltaTime;

                fish.position += dir;
                lastPos = fish.position;
            }

            RotateToFaceTarget (currentEnemy.transform.position, new Vector3 (-45, 0, 0));

            float threshold;
            threshold = (fish.position - target).magnitude;

            // Within 2 units the lunge begins. An edible enemy is taken out of play and parented
            // to the fish, and its local pose is recorded for the squeeze. The lunge clip plays at
            // double speed, and the callback fires after half the clip length.
            if (threshold < lungeThreshold)
            {
                if (canEatCrab)
                {
                    currentEnemy.RemoveFromPlay ();
                    crabEatStart = Time.time;
                    crabEatEnd = Time.time + towerObject.animation["lunge"].length * 0.5f;
                    currentEnemy.transform.parent = fish;
                    currentEnemy.PickedUp ();

                    chewStartPos = currentEnemy.transform.localPosition;
                    chewStartScale = currentEnemy.transform.localScale;
                }

                towerObject.animation["lunge"].speed = 2f;
                towerObject.animation.Blend ("lunge");
                // Poison is applied only to an enemy that cannot be eaten. An edible enemy is
                // eaten even when Poison is queued, which leaves Poison still queued.
                if (!canEatCrab && actionQueue == ActionQueue.Poison)
                {
                    Invoke ("PoisonCrab", towerObject.animation["lunge"].length * 0.5f);
                }
                else
                {
                    Invoke ("AttackCrab", towerObject.animation["lunge"].length * 0.5f);
                }

                attackState = AttackState.Lunging;
            }
        }
        else
        {
            // With no enemy available, the fish heads home.
            attackState = AttackState.SwimmingToBase;
        }
    }

    /// <summary>
    /// For an enemy too big to eat, the fish keeps closing in at half lunge speed but stops before
    /// getting within 1 unit. For an eaten enemy, the captured child shrinks toward scale 0.02 and
    /// the fish's origin. With a 1 second lunge clip the window is 0.5 seconds, so 0.25 seconds in
    /// it is halfway there. Vector3.Lerp clamps past the window's end.
    /// </summary>
    private void StateLunging ()
    {
        if (currentEnemy != null)
        {
            //he's eating it/poisoning it

            //if he can eat it, then destroy the crab
            //if he can't eat it, then check for some sort of special action

            //if this was the frenzy, do the frenzy, otherwise go back to base

            if (!canEatCrab)
            {
                Vector3 target = currentEnemy.transform.position;
                target.y += 1.5f;

                if (fish != null)
                {
                    Vector3 dir = target - fish.position;
                    dir = dir.normalized;
                    dir *= lungeSpeed * 0.5f;
                    dir *= Time.deltaTime;
                    float threshold;
                    threshold = (fish.position + dir - target).magnitude;
                    if (threshold >= lungeThreshold / 2)
                    {
                        fish.position += dir;
                        lastPos = fish.position;
                    }
                }

                RotateToFaceTarget (currentEnemy.transform.position, new Vector3 (-45, 0, 0));
            }
            else
            {
                //squeeze the crab
                float time = (Time.time - crabEatStart) / (crabEatEnd - crabEatStart);
                currentEnemy.transform.localScale = Vector3.Lerp (chewStartScale, new Vector3 (0.02f, 0.02f, 0.02f), time);
                currentEnemy.transform.localPosition = Vector3.Lerp (chewStartPos, new Vector3 (0, 0, 0), time);
            }
        }

    }

    /// <summary>
    /// Returns at normalSpeed times GameSpeed, with no cap. On arrival it snaps to the stored start
    /// and clears lastPos, which stops LateUpdate from forcing the position. It also starts
    /// cooldown slot 0, which is what makes the next Attack wait.
    /// </summary>
    private void StateSwimmingToBase ()
    {
        if (fish != null)
        {
            Vector3 dir = fishStartingPos - fish.position;
            dir = dir.normalized;
            dir *= normalSpeed * GameState.Instance.GameSpeed;
            dir *= Time.deltaTime;

            RotateToFaceTarget (fishStartingPos, new Vector3 (-90, 0, 0));

            float threshold;
            threshold = (fish.position - fishStartingPos).magnitude;

            if (threshold < baseThreshold)
            {
                fish.position = fishStartingPos;
                lastPos = null;
                attackState = AttackState.None;
                towerObject.animation.Play ("idle1");
                CooldownManager.Instance.AddCooldown (this, 0);
            }
            else
            {
                if (towerObject.animation.IsPlaying ("lunge"))
                {
                    towerObject.animation.Stop ("lunge");
                }

                if (!towerObject.animation.IsPlaying ("swim"))
                {
                    towerObject.animation.Play ("swim");
                }

                fish.position += dir;
                lastPos = fish.position;
            }
        }
    }

    /// <summary>
    /// A missing target is replaced by the nearest edible enemy found from the fish's current spot
    /// rather than from the tower. Unlike the plain swim, speed here is not scaled by GameSpeed.
    /// </summary>
    private void StateFrenzySwimmingToTarget ()
    {
        if (currentEnemy == null)
        {
            currentEnemy = EnemyController.Instance.GetEdibleEnemy ((Vector3)lastPos, towerBuilder.TowerRange (TowerType.Lionfish), crabEatThreshold);
        }

        if (currentEnemy != null)
        {
            if (crabEatThreshold >= currentEnemy.baseHealth || Mathf.Approximately (crabEatThreshold, currentEnemy.baseHealth))
            {
                canEatCrab = true;
            }
            else
            {
                canEatCrab = false;
            }

            if (!towerObject.animation.IsPlaying ("swim"))
            {
                towerObject.animation.Blend ("swim");
            }


            Vector3 target = currentEnemy.transform.position;
            target.y += 1.5f;

            if (fish != null)
            {
                Vector3 dir = target - fish.position;
                dir = dir.normalized;
                dir *= lungeSpeed;
                dir *= Time.deltaTime;

                fish.position += dir;
                lastPos = fish.position;
            }

            RotateToFaceTarget (currentEnemy.transform.position, new Vector3 (-45, 0, 0));

            float threshold;
            threshold = (fish.position - target).magnitude;

            if (threshold < lungeThreshold)
            {
                if (canEatCrab)
                {
                    currentEnemy.RemoveFromPlay ();
                    crabEatStart = Time.time;
                    crabEatEnd = Time.time + towerObject.animation["lunge"].length * 0.5f;
                    currentEnemy.transform.parent = fish;

                    chewStartPos = currentEnemy.transform.localPosition;
                    chewStartScale = currentEnemy.transform.localScale;
                }

                towerObject.animation["lunge"].speed = 2f;
                towerObject.animation.Blend ("lunge");
                // FrenzyEatCrab is scheduled whether or not the enemy is edible. It either eats
                // the enemy or deals normal damage.
                Invoke ("FrenzyEatCrab", towerObject.animation["lunge"].length * 0.5f);

                attackState = AttackState.FrenzyLunging;
            }
        }
        else
        {
            // No edible enemy is left, so the frenzy ends by swimming home.
            towerObject.animation.Play ("swim");
            attackState = AttackState.SwimmingToBase;
        }
    }

    //in frenzy mode eat up to 5 crabs or shrimp and then return to base
    private void FrenzyEatCrab ()
    {
        // If the target vanished during the lunge, the fish goes back to searching and does not
        // end the frenzy.
        if (currentEnemy == null)
        {
            attackState = AttackState.FrenzySwimmingToTarget;
            return;
        }

        if (canEatCrab)
        {
            Destroy (currentEnemy.gameObject);
        }
        else
        {
            // Damage comes from the key for the tower's current stage, with a default of 2.
            // Non-shrimp take 75% truncated, so 2 becomes 1.
            int dmg = GameState.Instance.TowerDB.GetSubDB ("lionfish").GetIntValue ("normalattackdamage" + RealStage, 2);
            if (currentEnemy.Species != Enemy.EnemySpecies.Shrimp)
            {
                dmg = (int)(((float)dmg) * 0.75f);
            }
            //attack the crab, but only for normal damage
            //note that I don't have to check the health, since this is only ever called from the first part of the attack cycle
            currentEnemy.DealDamage (dmg);
        }

        // Each lunge counts, whether it ate or only damaged. The count starts at 0 and rises by 1,
        // so the equality test is reached exactly at the limit.
        frenzyEatCount++;
        if (frenzyEatCount == frenzyEatMax)
        {
            attackState = AttackState.SwimmingToBase;
            actionQueue = ActionQueue.None;
        }
        else
        {
            // The next target is searched from the fish's current position, which keeps the frenzy
            // chaining from where the fish is.
            currentEnemy = EnemyController.Instance.GetEdibleEnemy ((Vector3)lastPos, towerBuilder.TowerRange (TowerType.Lionfish), crabEatThreshold);
            if (currentEnemy != null)
            {
                attackState = AttackState.FrenzySwimmingToTarget;
                towerObject.animation.Play ("swim");
            }
            else
            {
                attackState = AttackState.SwimmingToBase;
                actionQueue = ActionQueue.None;
            }
        }
    }

    /// <summary>
    /// Runs halfway through a plain lunge. It always sends the fish home and leaves actionQueue
    /// unchanged.
    /// </summary>
    private void AttackCrab ()
    {
        if (currentEnemy == null)
        {
            attackState = AttackState.SwimmingToBase;
            return;
        }

        if (canEatCrab)
        {
            Destroy (currentEnemy.gameObject);
        }
        else
        {
            int dmg = GameState.Instance.TowerDB.GetSubDB ("lionfish").GetIntValue ("normalattackdamage" + RealStage, 2);
            if (currentEnemy.Species != Enemy.EnemySpecies.Shrimp)
            {
                dmg = (int)(((float)dmg) * 0.75f);
            }
            //attack the crab, but only for normal damage
            //note that I don't have to check the health, since this is only ever called from the first part of the attack cycle
            currentEnemy.DealDamage (dmg);
        }

        attackState = AttackState.SwimmingToBase;
    }

    private void PoisonCrab ()
    {
        if (currentEnemy == null)
        {
            attackState = AttackState.SwimmingToBase;
            return;
        }

        //find the poison component in the enemy's children
        Poison p = currentEnemy.GetComponentInChildren<Poison> ();
        // An active poison already on the enemy is extended rather than a second one being
        // attached.
        if (p && !p.IsFinished)
        {
            //if they are already on the crab, just add more time to the poison
            p.AddPoison ();
        }
        else
        {
            if (poisonPrefab)
            {
                // A new poison object is attached as a child at the enemy's origin, so it moves
                // with the enemy.
                GameObject obj = (GameObject)Instantiate(poisonPrefab);
                obj.transform.parent = currentEnemy.transform;
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localRotation = Quaternion.identity;
            }
        }

        // Clears the queued poison so the next idle frame goes back to normal attacks. Cooldown
        // slot 0 is started here, and StateSwimmingToBase adds it again on arrival.
        attackState = AttackState.SwimmingToBase;
        actionQueue = ActionQueue.None;
        CooldownManager.Instance.AddCooldown (this, 0);
    }

    /// <summary>
    /// Builds a look rotation from the target toward the fish and adds the Euler offset: -90 tilts
    /// the fish for idle or returning, and -45 for chasing. It then turns only part of the way each
    /// frame, with a factor of deltaTime times 6, about 0.1 per frame at 60 fps.
    /// </summary>
    private void RotateToFaceTarget (Vector3 target, Vector3 offset)
    {
        if (fish)
        {
            if (lastRot == null)
            {
                lastRot = fish.rotation;
            }

            if (lastPos == null)
            {
                lastPos = fish.position;
            }

            // Returning early avoids a zero-length look direction.
            if ((Vector3)lastPos == target)
            {
                return;
            }

            Quaternion newRotation = Quaternion.LookRotation ((Vector3)lastPos - target);
            newRotation.eulerAngles += offset;

            Quaternion rot = Quaternion.Lerp ((Quaternion)lastRot, newRotation, Time.deltaTime * rotationSpeed);
            fish.rotation = rot;

            lastRot = fish.rotation;
            lastPos = fish.position;
        }
    }
}
