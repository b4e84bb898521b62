/*
 * A Unity tower component that moves a child "fish" transform through a per-frame state machine.
 * The fish either swims out to grab an enemy, carries it home, chews and spits it, or tail-smacks
 * it and returns. Update starts attacks and runs queued sell, upgrade and wall actions only while
 * the tower is Ready and the fish is idle. LateUpdate re-pins the fish to lastPos and steps the
 * current attack state. Timed steps use Invoke delays equal to an animation's length divided by
 * GameState's GameSpeed, and the Finish methods they call return the tower to idle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("SelviRo/In-Game/Tower/Grouper")]
public class Grouper : Tower
{
	public override Tower.TowerType TypeOfTower
	{
		get
		{
			return Tower.TowerType.Grouper;
		}
	}

	// Use this for initialization
	void Start () 
	{	}

	/// <summary>
	/// Records the fish's current spot as home (fishStartingPos), which is where
	/// StateSwimmingToBase returns it. It then decides whether to swim out, and may queue a tail
	/// smack instead of a grab.
	/// </summary>
	public override void Attack ()
	{ 
		if (fish != null)
		{
			lastPos = fish.position;
			fishStartingPos = fish.position;
		}
		else Debug.LogError("Trying to attack but fish is null!");
		
		Vector3 dir = (currentEnemy.transform.position - this.transform.position);
		dir.Normalize();
		// The dot product of unit vectors is the cosine of the angle between them, so 0.9 means
		// the enemy lies more than about 26 degrees off the tower's forward axis.
		if (Vector3.Dot(dir, this.transform.forward) < 0.9f)
		{	
			attackState = AttackState.SwimmingToTarget;
			currentEnemy.Attacker = this;
		}
		
		//grab any crab with some life left in it
		if (currentEnemy != null && currentEnemy.curHealth >= 100) 
		{
			// With TailSmack queued, StateSwimmingToTarget aims three Speed-lengths ahead of the
			// enemy and uses the wider smack range instead of the latch range.
			actionQueue = ActionQueue.TailSmack;			
		}
	}
		
	/// <summary>
	/// Attack number 2 queues a tail slap and 3 queues a wall, and any other number is ignored.
	/// Update consumes the queue on the next idle frame.
	/// </summary>
	public override void SpecialAttack (int attackNumber)
	{
		switch (attackNumber)
		{
			case 2:	// Tail slap 
				actionQueue = ActionQueue.TailSmack;
				break;
			case 3: // buildWall
				actionQueue = ActionQueue.BuildWall;
				break;
			default:
				break;
		}
	}
	
	/// <summary>
	/// Selling is immediate only when idle. A fish heading out is turned home, and in the other
	/// states the sell waits in actionQueue until Update sees attackState back at None.
	/// </summary>
	public override void StartSelling ()
	{
		if (attackState == AttackState.None)
		{
			Sell();
		}
		else if (attackState == AttackState.SwimmingToTarget)
		{
			attackState = AttackState.SwimmingToBase;
			actionQueue = ActionQueue.Sell;
		}
		else
			actionQueue = ActionQueue.Sell;
	}	
	
		
	/// <summary>
	/// When a wall exists, base selling is deferred until BlockingWall.Remove calls
	/// FinishedWallDestroy back.
	/// </summary>
	public void Sell()
	{
		if (wall != null)
		{	
			BlockingWall bw = wall.GetComponent(typeof(BlockingWall)) as BlockingWall;
			bw.Remove(FinishedWallDestroy);
		}
		else base.StartSelling();
	}

	/// <summary>
	/// Follows the same deferral rules as StartSelling, with Upgrade as the queued action.
	/// </summary>
	public override void StartUpgrading ()
	{
		if (attackState == AttackState.None)
		{
			base.StartUpgrading();
		}
		else if (attackState == AttackState.SwimmingToTarget)
		{
			attackState = AttackState.SwimmingToBase;
			actionQueue = ActionQueue.Upgrade;
		}
		else
			actionQueue = ActionQueue.Upgrade;
	}
		
	/// <summary>
	/// Called by Invoke halfway through the tailSmack animation, so the damage lands mid-swing. If
	/// the target is gone by then, the fish heads home with no damage dealt.
	/// </summary>
	private void TailSmack ()
	{
		UpdateEnemy();
		if (currentEnemy == null)
		{
			attackState = AttackState.SwimmingToBase;
			StartSwimmingToBase();
			return;
		}

		Database db = GameState.Instance.TowerDB.GetSubDB("Grouper", false);
		int damageAmount = db.GetIntValue("tailSlamAttackDamage1", 10);
		// Damage depends on the tower stage and falls back to the given defaults when the database
		// lacks a key, so stage 1 gives 10, stage 2 gives 10 and stage 3 gives 15 by default.
		if (RealStage == 2)
			damageAmount = db.GetIntValue("tailSlamAttackDamage2", 10);
		else if (RealStage == 3)
			damageAmount = db.GetIntValue("tailSlamAttackDamage3", 15);

		currentEnemy.DealDamage(damageAmount);
		
		Debug.Log("Deal tail smack damage: " + damageAmount);

		if (smackDustPrefab != null)
		{
			Instantiate(smackDustPrefab, currentEnemy.transform.position, smackDustPrefab.transform.rotation);
		}
	}
	
	/// <summary>
	/// Runs at the end of the tailSmack animation and clears the queued smack, so the next Attack
	/// call recomputes whether to smack.
	/// </summary>
	private void FinishTailSmack()
	{
		actionQueue = ActionQueue.None;
		attackState = AttackState.SwimmingToBase;
				
		if (currentEnemy != null) currentEnemy.Attacker = this;
		
		StartSwimmingToBase();
		towerObject.animation.Play("idle1");
	}


	/// <summary>
	/// Places the fish three units above the tower and sets its starting rotation; LateUpdate then
	/// holds it at that spot until an attack moves it.
	/// </summary>
	public override void TowerBuilt ()
	{
		base.TowerBuilt ();
		lastPos = transform.position + Vector3.up * 3;
		lastRot = Quaternion.Euler(-90, 0, 0);
	}	
	
	#region BuildWall

	/// <summary>
	/// Entered from Update when BuildWall is queued. Setting attackState to BuildingWall stops
	/// Update from calling it again until FinishBuildWall resets both fields.
	/// </summary>
	private void BuildWall()
	{
		attackState = AttackState.BuildingWall;
		towerObject.animation.Play("buildWall");
		// The wall stays invisible for the whole animation and is only shown when this timer
		// fires.
		Invoke("FinishBuildWall", towerObject.animation["buildWall"].length / GameState.Instance.GameSpeed);
		
	
		if(wallPrefab)
		{
			wall = (GameObject)Instantiate(wallPrefab);
			wall.transform.parent = transform;
			wall.transform.localPosition = new Vector3(-0.04765804f, 0f, -4.349877f);
			wall.transform.localRotation = Quaternion.identity;
			wall.transform.localScale = new Vector3(0.978f, 0.978f, 0.978f);
		}
		// Skipped when wallPrefab is unset, in which case wall may be null here.
		if (wall != null)
			foreach (Renderer r in wall.GetComponentsInChildren(typeof(Renderer)))
				r.enabled = false;
	}
	
	/// <summary>
	/// Reveals the wall's renderers, which are hidden during the build, and returns the tower to
	/// idle.
	/// </summary>
	private void FinishBuildWall()
	{
		if (wall != null)
			foreach (Renderer r in wall.GetComponentsInChildren(typeof(Renderer)))
				r.enabled = true;
		towerObject.animation.Play("idle1");
		attackState = AttackState.None;
		actionQueue = ActionQueue.None;
	}
	#endregion	
	
	/// <summary>
	/// Scheduled by StateStartChewing once the chew time runs out. It switches to the spit
	/// animation and schedules FinishSpitting for when that animation ends.
	/// </summary>
	private void FinishChewing()
	{
		towerObject.animation.Play("spit");
		attackState = AttackState.Spitting;
		Invoke("FinishSpitting", towerObject.animation["spit"].length / GameState.Instance.GameSpeed);
		
		if(GameState.Instance.CurrentPlayMode != GameState.PlayMode.SecureBooty)
		{	// a chewed crab releases 2 shells
			for(int c = 0; c < 2; c++)
			{
				GameObject look = (GameObject)Instantiate(EnemyController.Instance.Shell, currentEnemy.transform.position, Quaternion.identity);
				Shell script = (Shell)look.GetComponent(typeof(Shell));
				// Each shell gets its own random push of 5 to 20 along the fish's right axis, so
				// the two shells scatter at different distances.
				float ran = UnityEngine.Random.Range(5f, 20f);
				script.directionalForce = Vector3.Scale(fish.transform.right.normalized, new Vector3(ran, ran, ran));
			}
		}
	}
	
	/// <summary>
	/// Destroys the swallowed enemy and clears haveCrab, so the next return home does not start
	/// another chew.
	/// </summary>
	private void FinishSpitting()
	{
		haveCrab = false;

		if (currentEnemy != null)
			Destroy(currentEnemy.gameObject);
		
		attackState = AttackState.None;
		towerObject.animation.Play("idle1");
	}
	
	/// <summary>
	/// Callback from BlockingWall.Remove, so the sale only completes after the wall's removal has
	/// finished.
	/// </summary>
	void FinishedWallDestroy()
	{
		Destroy(wall);
		base.StartSelling();
	}
	
	/// <summary>
	/// Four passes over enemyList, where only passes 0 and 2 can pick anything and pass 0 only
	/// admits egg carriers. Because look carries over and pass 2 admits every crab pass 0 does, the
	/// result is the unattacked crab nearest the path end whose health exceeds one Grouper hit,
	/// with ties keeping the earlier one. If no crab qualifies, the base search decides.
	/// </summary>
	public override Enemy FindLeadingEnemy ()
	{
		if (enemyList == null) return null;
		
		var look = (Enemy)null;
		
		for (int i = 0; i < 4; i++)
		{
			foreach (Enemy e in enemyList)
			{
				if (e == null) continue;
				if (i < 2 && e.NumberOfEggs == 0) continue;
				if (e.IsAttacked) continue;
				// A crab at 40 health against 50 tower damage fails this test, while one at 60
				// health passes.
				var oneHitKillThresholdCrab = e.curHealth > towerBuilder.TowerDamage(Tower.TowerType.Grouper, false) && (i == 0 || i == 2);
				if (!oneHitKillThresholdCrab) continue;
				if (look != null )
				{
					if (look.DistanceToEndOfPath > e.DistanceToEndOfPath)
					{
						look = e;
					}
				}
				else
				{
					look = e;
				}
			}
		}
		if (look != null) return look;
		
		return base.FindLeadingEnemy(); 
	}

	/// <summary>
	/// Runs after animation in the frame, so writing fish.position here overrides any movement the
	/// animation applied.
	/// </summary>
	void LateUpdate ()
	{	
		//must be placed/ready and not building
		if (state != TowerState.Ready && state != TowerState.Attacking)
			return;
		
		// A null lastPos, set on arrival home, stops the pinning.
		if (lastPos != null)
		{
			fish.position = (Vector3)lastPos;
		}
		
		if (attackState != AttackState.None)
			ProcessAttackState();
		else if (actionQueue == ActionQueue.None)
		{
			UpdateEnemy();
			if (currentEnemy != null)
			{
				RotateToFaceTarget(currentEnemy.transform.position, new Vector3(-90,94,0));
			}
		}
	}
	
	/// <summary>
	/// Claims a new target by setting its Attacker. It drops the current one as soon as another
	/// tower has claimed it, which leaves currentEnemy null for the callers to handle.
	/// </summary>
	private void UpdateEnemy ()
	{
		if (currentEnemy == null)
		{
			currentEnemy = FindEnemy();
			if (currentEnemy != null) currentEnemy.Attacker = this;
		}
		else if (currentEnemy != null && currentEnemy.Attacker != this) 
		{	// very rare, but happens: crab gets attacked by another tower during latch-on / tailSmack phase..
			currentEnemy = null;	// just take that crab to someone else.. 
		}
	}
	
	/// <summary>
	/// The checks are separate ifs in this order, so a handler that changes the state lets a later
	/// handler run in the same frame. For example, SwimmingToTarget losing its enemy falls straight
	/// into StateSwimmingToBase. BuildingWall has no handler and simply waits for its timer.
	/// </summary>
	private void ProcessAttackState ()
	{
		if (state != TowerState.Ready)
			return;
		
		if (attackState == AttackState.SwimmingToTarget)
			StateSwimmingToTarget();
		if (attackState == AttackState.SwimmingToBase)
			StateSwimmingToBase();
		if (attackState == AttackState.StartChew)
			StateStartChewing();
		if (attackState == AttackState.Grabbing)
			StateGrabbingCrab();
		if (attackState == AttackState.Chewing)
			StateChewing();
		if (attackState == AttackState.Spitting)
			StateSpitting();
		if (attackState == AttackState.TailSmack)
			StateSmackingCrab();		
	}
	  
	/// <summary>
	/// Invoked when the grab animation ends. If the target vanished, the fish retargets or heads
	/// home; otherwise the enemy is taken out of play and parented to the fish.
	/// </summary>
	private void GrabCrab ()
	{
		if (currentEnemy == null)
		{
			UpdateEnemy();
			if (currentEnemy != null)
				attackState = AttackState.SwimmingToTarget;
			else
			{
				attackState = AttackState.SwimmingToBase;
			}
			return;
		}
		currentEnemy.RemoveFromPlay();
		
		Transform attach = fish.transform;
		// Uses the first descendant named "attach" as the mount point and falls back to the fish
		// itself.
		foreach (Transform t in fish.GetComponentsInChildren(typeof(Transform)))
		{
			if (t.name == "attach")
			{
				attach = t;
				break;
			}
		}
		
		FishBehavior fb = currentEnemy.GetComponent<FishBehavior>();
		if (fb != null)
			fb.state = FishBehavior.State.Rest;
		currentEnemy.transform.parent = attach;
		currentEnemy.PickedUp();
		
		// The scale recorded next is the starting point of the shrink in StateChewing.
		currentEnemy.transform.localPosition = new Vector3(0, 0.7f, 0);
		currentEnemy.transform.localRotation = Quaternion.Euler(new Vector3(20, 90, 180));
		
		chewStartPos = currentEnemy.transform.localPosition;
		chewStartScale = currentEnemy.transform.localScale;
		
		haveCrab = true;
		
		SwimBack();
	}
	
	/// <summary>
	/// Sets SwimmingToBase with haveCrab true, so arriving home leads to StartChew.
	/// </summary>
	private void SwimBack ()
	{	
		towerObject.animation.CrossFade("swim");
		attackState = AttackState.SwimmingToBase;
		StartSwimmingToBase();
		
		if (currentEnemy != null) currentEnemy.Attacker = this;
		
	}	
 
	/// <summary>
	/// Runs for a single frame because it switches straight to Chewing, which leaves the shrink to
	/// StateChewing and the ending to the scheduled FinishChewing.
	/// </summary>
	private void StateStartChewing ()
	{
		float chewTime = (float)currentEnemy.curHealth / (float)towerBuilder.TowerDamage(this.TypeOfTower, false) / GameState.Instance.GameSpeed;
		chewStartTime = Time.time;
		chewEndTime = Time.time + chewTime;
		
		attackState = AttackState.Chewing;
		
		towerObject.animation.CrossFade("chew");
		
		// Chew time is the curHealth/damage ratio divided by the game speed; e.g. 200 health,
		// 50 damage, speed 2 gives 4 / 2 = 2 seconds.
		Invoke("FinishChewing", chewTime );
	}
 
	
	/// <summary>
	/// Called each frame while chewing, and drops to idle if the held enemy disappears.
	/// </summary>
	private void StateChewing ()
	{
		if (currentEnemy == null)
		{
			attackState = AttackState.None;
			return;
		}
		// t runs from 0 at chew start to 1 at chewEndTime, which is when FinishChewing fires.
		float t = (Time.time - chewStartTime) / (chewEndTime - chewStartTime);
		
		// Vector3.Lerp clamps t to 0..1, so the crab ends at 0.01 scale and x = 1.5 even if frames
		// run past chewEndTime.
		currentEnemy.transform.localScale = Vector3.Lerp(chewStartScale, new Vector3(0.01f, 0.01f, 0.01f), t);
		
		var EggAheight = 0.3f;
		currentEnemy.transform.localPosition = Vector3.Lerp( new Vector3(0, EggAheight, 0), new Vector3(1.5f, EggAheight, 0), t); 

	}	
	
	/// <summary>
	/// While the grab animation plays, the fish keeps tracking two units above the enemy until
	/// GrabCrab fires.
	/// </summary>
	private void StateGrabbingCrab ()
	{
		if (currentEnemy == null)
		{
			UpdateEnemy();
			if (currentEnemy != null)
				attackState = AttackState.SwimmingToTarget;
			else
				attackState = AttackState.SwimmingToBase;
			return;
		}
		if (currentEnemy != null)
		{
			Vector3 localTarget = currentEnemy.transform.position;
			// Hovering two units above keeps the fish over the crab rather than at its centre.
			localTarget.y += 2;
			if (fish != null)
			{
				if ((fish.position - localTarget).magnitude > 0.1f)
				{
					Vector3 dv = (localTarget - fish.position).normalized;
					dv *= movementSpeed;
					dv *= Time.deltaTime * GameState.Instance.GameSpeed;
					fish.position += dv;
					lastPos = fish.position;
				}
			}
			RotateToFaceTarget(currentEnemy.transform.position, new Vector3(-90, 0, 90));

			FishBehavior fb = currentEnemy.GetComponent<FishBehavior>();
			if (fb != null)
				fb.snapToGround = false;
		}
		else 
		{	
			attackState = AttackState.SwimmingToBase;
			StartSwimmingToBase();
		}
	}
	
	/// <summary>
	/// Holds the fish in place during the smack; the scheduled TailSmack and FinishTailSmack do the
	/// work.
	/// </summary>
	private void StateSmackingCrab ()
	{
		UpdateEnemy();
		if (currentEnemy != null)
		{
			lastPos = fish.position;
		}
		else
			attackState = AttackState.SwimmingToBase;
	}
	
	/// <summary>
	/// Steers toward a point ahead of the moving enemy. Within smackThreshold it starts a tail
	/// smack if one is queued, and otherwise within latchThreshold it starts a grab; each sets a
	/// new attackState, so this runs only until one is triggered.
	/// </summary>
	private void StateSwimmingToTarget ()
	{
		UpdateEnemy();
		if (currentEnemy != null)
		{
			currentEnemy.Attacker = this;
			float hitOffset = 1;
			if (actionQueue == ActionQueue.TailSmack) hitOffset = 3f;
			// The lead is Speed times hitOffset along the enemy's forward, so a speed of 2 gives 2
			// units ahead for a grab and 6 units for a smack.
			Vector3 localTarget = currentEnemy.transform.position + currentEnemy.transform.forward * (currentEnemy.Speed * hitOffset);
			localTarget.y += 2;
			
			if (fish != null)
			{
				Vector3 dv = (localTarget - fish.position).normalized;
				dv *= movementSpeed;
				dv *= Time.deltaTime * GameState.Instance.GameSpeed;
				fish.position += dv;
				lastPos = fish.position;
			}

			RotateToFaceTarget(currentEnemy.transform.position, new Vector3(-90, 0, 90));
			var distsTowerEnemy = (fish.position - localTarget).magnitude;
			if (actionQueue == ActionQueue.TailSmack && distsTowerEnemy < smackThreshold)
			{
				attackState = AttackState.TailSmack;
				towerObject.animation.Play("tailSmack");
				
				// With a 1.2 s animation at game speed 2, damage lands after 0.3 s and the finish
				// after 0.6 s.
				float halfTailAnimationLength = towerObject.animation["tailSmack"].length / 2;
				
				Invoke("TailSmack", halfTailAnimationLength / GameState.Instance.GameSpeed);
				Invoke("FinishTailSmack", towerObject.animation["tailSmack"].length / GameState.Instance.GameSpeed );
			}
			if (actionQueue != ActionQueue.TailSmack && distsTowerEnemy < latchThreshold)
			{
				towerObject.animation["grab"].speed = 2.0f;
				towerObject.animation.Play("grab");
				
				Invoke("GrabCrab", towerObject.animation["grab"].length / GameState.Instance.GameSpeed);
				attackState = AttackState.Grabbing;
				FishBehavior st = currentEnemy.GetComponent<FishBehavior>();
				if (st != null) st.state = FishBehavior.State.Rest;
			}
		}
		else 
			attackState = AttackState.SwimmingToBase;
	}
	
	
	private void StartSwimmingToBase ()
	{
	}
	
	/// <summary>
	/// Moves the fish home at movementSpeed scaled by frame time and game speed. On arrival it
	/// starts chewing when a crab is held, and otherwise goes idle.
	/// </summary>
	private void StateSwimmingToBase ()
	{
		if (fish != null)
		{
			Vector3 dv = (fishStartingPos - fish.position).normalized;
			dv *= movementSpeed;
			dv *= Time.deltaTime * GameState.Instance.GameSpeed;
			RotateToFaceTarget(fishStartingPos, new Vector3(-90, 0, 90));
			float distsGroBase = (fish.position - fishStartingPos).magnitude;
			
			// The fish snaps to fishStartingPos once it is within 0.3 units or one frame's step
			// (movementSpeed times deltaTime times game speed), so a large step can't overshoot.
			if (distsGroBase < Mathf.Max(baseThreshold, dv.magnitude))
			{
				fish.position = fishStartingPos;
				// Clearing lastPos releases the pin in LateUpdate and makes RotateToFaceTarget
				// resample the fish's position on its next call.
				lastPos = null;
				
				if (haveCrab)
				{
					attackState = AttackState.StartChew;
				}
				else
				{
					attackState = AttackState.None;
					if (currentEnemy != null) currentEnemy.Attacker = this;
					
				}
			}
			else
			{
				fish.position += dv;			
				lastPos = fish.position;				
			}
		}
	}
	
	private void StateSpitting() {}
	
	// uses the first child (index 0) as the fish
	public override void FindSpecialTransforms ()
	{
		fish = gameObject.transform.GetChild(0) as Transform;
		base.FindSpecialTransforms();
	}
	
	/// <summary>
	/// Last rotation and position applied to the fish; null means resample from the fish.
	/// </summary>
	private Quaternion? lastRot;
	private Vector3? lastPos;
	/// <summary>
	/// Home spot recorded in Attack that the return swim aims for.
	/// </summary>
	private Vector3 fishStartingPos;
	
	/// <summary>
	/// Turns the fish gradually toward target and adds an Euler offset to match the model's axes.
	/// The blend factor is deltaTime times rotationSpeed times game speed, for example 0.016 × 6 ×
	/// 1 ≈ 0.1 of the remaining turn per frame.
	/// </summary>
	private void RotateToFaceTarget (Vector3 target, Vector3 offset)
	{
		if (fish) 
		{	
			if (lastRot == null) lastRot = fish.rotation;
			if (lastPos == null) lastPos = fish.position;
			// Stops early when the fish sits on the target, since LookRotation would get a zero
			// vector.
			if (lastPos.Value == target) return;
			
			// The look vector runs from target to fish, so the rotation's forward points away from
			// the target before the offset is applied.
			Quaternion wantRot = Quaternion.LookRotation(lastPos.Value - target, Vector3.up);
			
			wantRot.eulerAngles += offset;
			
			Quaternion lerpedRot = Quaternion.Lerp(lastRot.Value, wantRot, 
													Time.deltaTime * rotationSpeed * 
														GameState.Instance.GameSpeed);
			
			fish.rotation = lerpedRot;
			lastRot = fish.rotation;
			lastPos = fish.position;
		}
	}
	
	/// <summary>
	/// Same turning as the other overload, but with no offset and LookRotation's default up vector.
	/// </summary>
	private void RotateToFaceTarget (Vector3 target)
	{
		if (fish) 
		{	
			if (lastRot == null) lastRot = fish.rotation;
			if (lastPos == null) lastPos = fish.position;
			if (lastPos.Value == target) return;

			Quaternion wantRot = Quaternion.LookRotation(lastPos.Value - target);

			Quaternion lerpedRot = Quaternion.Lerp(lastRot.Value, wantRot, 
													Time.deltaTime * rotationSpeed * 
														GameState.Instance.GameSpeed);

			fish.rotation = lerpedRot;
			lastRot = fish.rotation;
			lastPos = fish.position;
		}
	}
	// assigns the current animation speed to equal the game speed
	// speeds up/ slows down animations the higher/lower the game timer and speed is adjusted
	private void Update ()
	{
		foreach (AnimationState state in towerObject.animation) 
		{
			state.speed = GameState.Instance.GameSpeed;
		}
	
		// Retries finding the fish every frame until a first child exists.
		if (fish == null)
	 		FindSpecialTransforms();
			
		if (fish == null)
		{
			Debug.Log("Fish Is Null!");
			return;
		}

		// Queued actions and new attacks start only when the tower is Ready and the fish is idle.
		if (state != TowerState.Ready || attackState != AttackState.None)
			return;
		
		
		// Sell and Upgrade are cleared here once they run, while BuildWall is cleared by
		// FinishBuildWall.
		switch (actionQueue)
		{
		case ActionQueue.Sell:
			Sell();
			actionQueue = ActionQueue.None;
			break;
		case ActionQueue.Upgrade:
			base.StartUpgrading();
			actionQueue = ActionQueue.None;
			break;
		case ActionQueue.BuildWall:
			BuildWall();
			break;
		case ActionQueue.None:
		default:
			UpdateEnemy();
			if (currentEnemy != null)
			{
				currentEnemy.Attacker = this;
				Attack();
			}
			break;
		}
	}	   
	
	public GameObject wallPrefab;
	private GameObject wall;
	
	private Enemy currentTarget;
	
	public GameObject smackDustPrefab;
	
	private enum ActionQueue
	{
		TailSmack, BuildWall, Sell, Upgrade, None
	}
	/// <summary>
	/// Pending action that waits until the fish is idle, or that changes how the next attack
	/// behaves.
	/// </summary>
	private ActionQueue actionQueue = ActionQueue.None;
	
	private enum AttackState
	{
		SwimmingToTarget, SwimmingToBase, Grabbing, StartChew, Chewing, Spitting, TailSmack, BuildingWall, None
	}
	/// <summary>
	/// Current step of the fish's attack cycle; None means idle and lets Update act.
	/// </summary>
	private AttackState attackState = AttackState.None;
	
	private Enemy currentEnemy;
	
	/// <summary>
	/// Distances in world units between fish and aim point: 1.5 triggers a grab, 4 a tail smack,
	/// and 0.3 counts as being home.
	/// </summary>
	private float latchThreshold = 1.5f;
	private float smackThreshold = 4;
	private float baseThreshold = 0.3f;
	
	private float rotationSpeed = 6; 
	private float movementSpeed = 10;
	private float suckInSpeed = 15;
	
	private bool haveCrab = false;
	
	private float chewStartTime;
	private float chewEndTime;
	
	private Vector3 chewStartPos;
	private Vector3 chewStartScale;
	
	private float shellInterval = 0.5f;
	private float lastShell;

	private BSplineFollowObject followObj;
}
