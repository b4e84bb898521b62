/*
 * A tower component that, when idle, runs either a queued command or a normal spit attack, and
 * drives each attack as a timeline of delayed callbacks scheduled through LevelState. A normal
 * attack plays an animation and later freezes it. It then spawns a rock at the mouth, turns the
 * fish toward its target every LateUpdate while Aiming, launches the rock, and starts the cooldown
 * once the animation ends. Rapid fire and the urchin bomb follow the same pattern with their own
 * timings and clear the queue when they finish. lastPos and lastRot hold the fish's pose between
 * frames while aiming and are cleared when a shot is released.
 */
using UnityEngine;

[AddComponentMenu("SelviRo/In-Game/Tower/Longnose Butterfly")]
public class Longnose : Tower
{

    public GameObject rockObject;
    public GameObject urchinBomb;
    
    /// <summary>
    /// Set by FindSpecialTransforms from the child named "mouth_attach". Every rock and bomb spawns
    /// here, so the aim methods rely on it having been found.
    /// </summary>
    private Transform rockAttach;
	private Transform urchinAttack;
	private Vector3? currentUrchinPoint = null;
    private RockProjectile currentRock = null;
	private UrchinBomb currentBomb = null;
    /// <summary>
    /// Holds a single pending command, so a new request overwrites any earlier one. Update runs it
    /// only when the tower is Ready and attackState is None.
    /// </summary>
    private ActionQueue actionQueue = ActionQueue.None;
	/// <summary>
	/// None lets Update start a new action. Aiming makes LateUpdate turn the fish. Attacking blocks
	/// new actions but does no per-frame work.
	/// </summary>
	private AttackState attackState = AttackState.None;
    private float rotationSpeed = 1.0f;

    /// <summary>
    /// While set, LateUpdate pins the fish to this position every frame, overriding the animated
    /// pose. Null means no pose is being held.
    /// </summary>
    private Vector3? lastPos = null;
    private Quaternion? lastRot = null;

    private Quaternion startRot = new Quaternion();
    private Vector3 startPos = new Vector3();

    public override TowerType TypeOfTower { get { return TowerType.Longnose; } }

    private enum ActionQueue
    {
        RapidFire,
        UrchinBomb,
        Sell,
        Upgrade,
        None
    }

    private enum AttackState
    {
        Aiming,
        Attacking,
        None
    }

    /// <summary>
    /// Schedules two callbacks. AimAtTarget runs at 1.78333 s, and FinishSpit runs two seconds
    /// after the attack1 clip's length. With a 3 s clip, for example, FinishSpit would run at 5 s.
    /// Setting Attacking keeps Update from starting anything else in between.
    /// </summary>
    public override void Attack()
    {
        if (CooldownManager.Instance.IsOnCooldown(this, currentStage.Value))
        {
            return;
        }
        towerObject.animation.Play("attack1");
        towerObject.animation.wrapMode = WrapMode.Once;
        LevelState.Instance.AddEvent(towerObject.animation["attack1"].length + 2.0f, new System.Action(FinishSpit));
		LevelState.Instance.AddEvent(1.78333f, new System.Action(AimAtTarget));
		attackState = AttackState.Attacking;
	}

    public override void FindSpecialTransforms()
    {
        base.FindSpecialTransforms();

        // If several children share the name "mouth_attach", the last one visited wins.
        Component[] transforms = towerObject.GetComponentsInChildren(typeof(Transform));
        foreach (Transform child in transforms)
        {
            switch (child.name)
            {
                case "mouth_attach":
                    rockAttach = child;
                    break;
            }
        }

        // fish may still be null here. Update calls this method again each frame until it is set.
        if (fish != null)
        {
            startRot = fish.localRotation;
            startPos = fish.position;
        }

    }

    /// <summary>
    /// Selling is deferred: Update calls base.StartSelling only once the tower is idle, so an
    /// attack in progress finishes first.
    /// </summary>
    public override void StartSelling()
    {
        actionQueue = ActionQueue.Sell;
    }

    public override void StartUpgrading()
    {
        actionQueue = ActionQueue.Upgrade;
    }

    /// <summary>
    /// Only 2 and 3 are recognised. Any other number leaves the queue unchanged.
    /// </summary>
    public override void SpecialAttack(int attackNumber)
    {
        switch (attackNumber)
        {
            //Rapid Fire
            case 2:
                actionQueue = ActionQueue.RapidFire;
                break;

            //Urchin Bomb
            case 3:
                actionQueue = ActionQueue.UrchinBomb;
                break;
        }
    }




    /// <summary>
    /// Runs after animation is applied for the frame, so pinning the position and rotating the fish
    /// here overrides the animated pose.
    /// </summary>
    private void LateUpdate()
    {
        if (lastPos.HasValue)
        {
            fish.position = lastPos.Value;
        }

        if (attackState != AttackState.None)
        {
            ProcessAttackState();
        }
    }

    /// <summary>
    /// Only Aiming has per-frame work. Attacking simply waits for its scheduled callbacks.
    /// </summary>
    private void ProcessAttackState()
    {
        switch (attackState)
        {
            case AttackState.Aiming:
                AttackStateAiming();
                break;
        }
    }
    private void AttackStateAiming()
    {
        // Retargets when the current enemy is gone or dead. If none is found, the fish keeps its
        // current facing.
        if (currentEnemy == null || currentEnemy.state == Enemy.enemyState.Dead)
        {
            currentEnemy = FindEnemy();
        }

        if (currentEnemy != null)
        {
			RotateToFaceTarget(currentEnemy.transform.position, new Vector3(-90.0f, 180.0f, -90.0f));
        }
    }

    /// <summary>
    /// Timeline: aim and spawn the first rock at 1.6 s, shoot at 3.6, 3.8 and 4.0 s, and restore
    /// attack3's speed at 4.05 s. The queue stays RapidFire until FinishSpecial clears it.
    /// </summary>
    private void RapidFire()
    {
        towerObject.animation.Play("attack3");
        LevelState.Instance.AddEvent(towerObject.animation["attack1"].length + 2.0f, new System.Action(FinishSpecial));
        LevelState.Instance.AddEvent(1.6f, new System.Action(AimForRapidFire));

        LevelState.Instance.AddEvent(3.6f, new System.Action(ShootRapidFire));

        LevelState.Instance.AddEvent(3.8f, new System.Action(ShootRapidFire));

        LevelState.Instance.AddEvent(4f, new System.Action(ShootRapidFire));

        LevelState.Instance.AddEvent(4.05f, new System.Action(FinishRapidFire));
        attackState = AttackState.Attacking;
    }

    /// <summary>
    /// Starting the cooldown here, rather than in Attack, means the cooldown counts from the end of
    /// the spit sequence.
    /// </summary>
    private void FinishSpit()
    {
        towerObject.animation.Play("idle1");
        attackState = AttackState.None;
        CooldownManager.Instance.AddCooldown(this, currentStage.Value);
    }

    /// <summary>
    /// Clearing the queue is what stops Update from repeating the special attack each time the
    /// tower goes idle.
    /// </summary>
    private void FinishSpecial()
    {
        towerObject.animation.Play("idle1");
        attackState = AttackState.None;
        actionQueue = ActionQueue.None;
    }

    private void AimAtTarget()
    {
        attackState = AttackState.Aiming;
        // A speed of zero freezes the clip mid-pose. Update only rescales states with positive
        // speed, so the clip stays frozen until SpitRock sets it back to 1.
        towerObject.animation["attack1"].speed = 0.0f;
        towerObject.animation.Blend("idle1");

        GameObject rockObj = Object.Instantiate(rockObject, rockAttach.transform.position, Quaternion.identity) as GameObject;
        currentRock = rockObj.GetComponent(typeof(RockProjectile)) as RockProjectile;
        // Parenting the rock to the mouth makes it follow the fish as it turns during the two
        // seconds before SpitRock.
        rockObj.transform.parent = rockAttach.transform;
        LevelState.Instance.AddEvent(2.0f, new System.Action(SpitRock));
    }

    private void AimForRapidFire()
    {
        attackState = AttackState.Aiming;
        towerObject.animation["attack3"].speed = 0.0f;
        if (!towerObject.animation.IsPlaying("idle1"))
        {
            towerObject.animation.Blend("idle1");
        }

        GameObject rockObj = Object.Instantiate(rockObject, rockAttach.transform.position, Quaternion.identity) as GameObject;
        currentRock = rockObj.GetComponent(typeof(RockProjectile)) as RockProjectile;
		// Unlike AimAtTarget, the rock is parented to the mouth's parent rather than to the mouth
		// itself.
		rockObj.transform.parent = rockAttach.transform.parent;
    }

	private void AimForUrchinBomb()
	{
		attackState = AttackState.Aiming;
		towerObject.animation["attack4"].speed = 0.0f;
		towerObject.animation.Blend("idle1");
		
		GameObject bombObj = Object.Instantiate(urchinBomb, rockAttach.transform.position, Quaternion.identity) as GameObject;
		currentBomb = bombObj.GetComponent<UrchinBomb>();
		bombObj.transform.parent = rockAttach.transform;
        // The bomb stays at the mouth for two seconds of aiming before it is released.
        LevelState.Instance.AddEvent(2.0f, new System.Action(ReleaseUrchinBomb));
	}


    private void FinishRapidFire()
    {
        // Resumes attack3 after the last shot. Update then rescales its speed to the game speed on
        // the following frames.
        towerObject.animation.Stop("idle1");
        towerObject.animation["attack3"].speed = 1.0f;
        lastPos = null;
        lastRot = null;
    }

    private void ShootRapidFire()
    {
        // The first shot uses the rock spawned by AimForRapidFire. Later shots find currentRock
        // null and spawn a fresh one at the mouth.
        if (currentRock == null)
        {
            GameObject rockObj = Object.Instantiate(rockObject, rockAttach.transform.position, Quaternion.identity) as GameObject;
            currentRock = rockObj.GetComponent(typeof(RockProjectile)) as RockProjectile;
        }
        if (currentRock && currentRock.particleSystem)
        {
            currentRock.particleSystem.Clear();
            currentRock.particleSystem.Stop();
        }

        if (!currentRock)
        {
            Debug.LogError("RockProjectile on Longnose has no RockProjectile Script");
            return;
        }

        if (currentEnemy == null || currentEnemy.state == Enemy.enemyState.Dead)
        {
            currentEnemy = FindEnemy();
        }

        // With no live target, the rock is destroyed and attackState returns to None. The
        // remaining scheduled shots still run and repeat this check.
        if (currentEnemy == null || currentEnemy.state == Enemy.enemyState.Dead)
        {
            Object.DestroyObject(currentRock.gameObject);
            currentRock = null;
            attackState = AttackState.None;
            return;
        }

        // Detaching the rock before Launch lets it fly independently of the fish.
        currentRock.transform.parent = null;
        currentRock.Launch(currentEnemy, towerBuilder.TowerDamage(TowerType.Longnose));

        towerObject.animation.Stop("idle1");
        towerObject.animation["attack1"].speed = 1.0f;
        currentRock = null;

    }

	private void SpitRock()
	{
        // Coming from AimAtTarget the state is Aiming, so the sound plays. Switching to Attacking
        // then stops LateUpdate from turning the fish.
        if(attackState != AttackState.Attacking)
        {
            SoundEffect.Instance.Play(Sfx.Effect.Longnose, transform.position, 1.0f, AudioManager.AudioPriority.Normal);
        }
        attackState = AttackState.Attacking;

        if(currentRock && currentRock.particleSystem)
        {
            currentRock.particleSystem.Clear();
            currentRock.particleSystem.Stop();
        }

        if (!currentRock)
        {
            Debug.LogError("RockProjectile on Longnose has no RockProjectile Script");
            return;
        }
		
		if (currentEnemy == null || currentEnemy.state == Enemy.enemyState.Dead)
		{
			currentEnemy = FindEnemy();
        }

        // With no target, the rock is discarded and the animation and pose are released.
        // FinishSpit is still scheduled, so the cooldown starts anyway.
        if (currentEnemy == null || currentEnemy.state == Enemy.enemyState.Dead)
        {
            Object.DestroyObject(currentRock.gameObject);
            currentRock = null;
            attackState = AttackState.None;
            towerObject.animation.Stop("idle1");
            towerObject.animation["attack1"].speed = 1.0f;
            lastPos = null;
            lastRot = null;
            return;
        }

		currentRock.transform.parent = null;
        currentRock.Launch(currentEnemy, towerBuilder.TowerDamage(TowerType.Longnose));

        towerObject.animation.Stop("idle1");
        towerObject.animation["attack1"].speed = 1.0f;

        lastPos = null;
        lastRot = null;
	}

	/// <summary>
	/// If no enemy is found, nothing is scheduled and the queue stays UrchinBomb, so Update tries
	/// again on the next idle frame.
	/// </summary>
	private void UrchinBomb()
	{
		Database urchinDatabase = GameState.Instance.TowerDB.GetSubDB("longnose", false);
		float urchinThrowRange = urchinDatabase.GetFloatValue("urchinthrowrange",7.0f);
		float urchinBombRange = urchinDatabase.GetFloatValue("urchinbombrange",3.0f);
		currentEnemy = FindEnemy();
		if (currentEnemy != null)
		{
			towerObject.animation.Play("attack4");

            // Aims at 1.36 s and releases two seconds later, at 3.36 s. FinishSpecial runs two
            // seconds after the attack4 clip ends.
            LevelState.Instance.AddEvent(1.36f, new System.Action(AimForUrchinBomb));

            LevelState.Instance.AddEvent(towerObject.animation["attack4"].length + 2.0f, new System.Action(FinishSpecial));
            attackState = AttackState.Attacking;
		}
	}

	private void ReleaseUrchinBomb()
	{
		if (!currentBomb)
		{
			Debug.LogError ("UrchinBomb on Longnose has no UrchinBomb Script.");
			return;
		}
		// Only a null enemy triggers a new search. A dead enemy is still used as the target.
		if (currentEnemy == null)
		{
			currentEnemy = FindEnemy();
		}
		if (currentEnemy == null)
		{
			Object.DestroyObject(currentBomb.gameObject);
			currentBomb = null;
			towerObject.animation.Stop("idle1");
			towerObject.animation["attack4"].speed = 1.0f;
			lastPos = null;
			lastRot = null;
			return;
		}
		currentBomb.transform.parent = null;
		// The bomb is aimed at the enemy's position at this instant, a fixed point rather than the
		// moving enemy.
		currentBomb.Launch(currentEnemy.transform.position);
		currentUrchinPoint = null;
        towerObject.animation.Stop("idle1");
        towerObject.animation["attack4"].speed = 1.0f;
        lastPos = null;
        lastRot = null;
    }

	
	/// <summary>
	/// The first call seeds the held pose from the fish. Each call then moves the rotation a
	/// fraction of the way toward the look rotation. For example, with deltaTime 0.02,
	/// rotationSpeed 1 and GameSpeed 1, it covers 2% of the remaining angle per frame, easing
	/// toward the target. The equality check avoids looking along a zero vector.
	/// </summary>
	private void RotateToFaceTarget(Vector3 target, Vector3 offset)
	{
		if (fish)
		{
            if(lastRot == null)
            {
                lastRot = fish.rotation;
            }
            if (lastPos == null)
            {
                lastPos = fish.position;
            }
            if (lastPos == target)
            {
                return;
            }
			// The direction runs from the target to the fish, and the fixed Euler offset is then
			// added to it.
			Quaternion targetRot = Quaternion.LookRotation(lastPos.Value - target);
			targetRot.eulerAngles += offset;
            Quaternion newRot = Quaternion.Lerp(lastRot.Value, targetRot, Time.deltaTime * rotationSpeed * GameState.Instance.GameSpeed);
            fish.rotation = newRot;

            lastRot = fish.rotation;
            lastPos = fish.position;
		}
	}
	
	/// <summary>
	/// Searches in four passes: enemies with eggs that are swimming, then enemies with eggs, then
	/// swimming enemies, then any enemy. Within a pass, the enemy with the smallest
	/// DistanceToEndOfPath wins. Example: A has eggs and is not swimming at distance 5, and B is
	/// swimming with no eggs at distance 2. Pass 0 finds neither, so pass 1 returns A even though B
	/// is nearer.
	/// </summary>
	public override Enemy FindLeadingEnemy()
	{
		if (enemyList == null)
		{
			return null;
		}
		Enemy foundEnemy = null;
		for (int getPriority = 0; getPriority < 4; getPriority ++)
		{
			foreach (Enemy enemy in enemyList)
			{
				if (enemy == null)
				{
					continue;
				}
				if (getPriority < 2 && enemy.NumberOfEggs == 0)
					continue;
				if ((getPriority == 0 || getPriority == 2) && !enemy.IsSwimming)
					continue;
				if (foundEnemy != null)
				{
					if (foundEnemy.DistanceToEndOfPath > enemy.DistanceToEndOfPath)
					{
						foundEnemy = enemy;
					}
				}
				else
				{
					foundEnemy = enemy;
				}
			}
			if (foundEnemy != null)
			{
				return foundEnemy;
			}
		}

		// Pass 3 accepts every non-null enemy, so this fallback is reached only when the list
		// holds no non-null enemies.
		return base.FindLeadingEnemy();
	}
	
	public void Update()
	{
        // Rescales only clips with positive speed, leaving clips frozen at zero untouched.
        foreach(AnimationState state in towerObject.animation)
        {
            if(state.speed > 0)
            {
                state.speed = GameState.Instance.GameSpeed;
            }
        }
		if (fish == null)
		{
			FindSpecialTransforms();
		}

		if (fish == null)
		{
			Debug.Log ("Fish Is Null!");
			return;
		}
        if (state != TowerState.Ready || attackState != AttackState.None)
        {
            return;
        }

        switch (actionQueue)
        {
            // Sell and Upgrade run once and clear the queue immediately. The special attacks clear
            // it in FinishSpecial instead.
            case ActionQueue.Sell:
                base.StartSelling();
                actionQueue = ActionQueue.None;
                break;

            case ActionQueue.Upgrade:
                base.StartUpgrading();
                actionQueue = ActionQueue.None;
                break;

            case ActionQueue.RapidFire:
                RapidFire();
                break;

            case ActionQueue.UrchinBomb:
                UrchinBomb();
                break;

            // Attack itself returns early while the tower is on cooldown, so this can run every
            // idle frame.
            case ActionQueue.None:
            default:
                currentEnemy = FindEnemy();
                if (currentEnemy != null)
                {
                    Attack();
                }
                break;
        }
	}
	
}
