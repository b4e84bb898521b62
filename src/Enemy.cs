using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// This handles actual logic of a enemy that appears in the game.
/// </summary>
[AddComponentMenu("SelviRo/In-Game/Enemy/Enemy")]
public class Enemy : GuiObject 
{
	/// <summary>
	/// Difference between when the crab is spawned and when the sinking event happens.
	/// </summary>
	public float sinkDistance = 1;
	/// <summary>
	/// Designates different states of the enemy at any given time.
	/// </summary>
	public enum enemyState
	{
        Moving = 0,
        Dead,
        Removed,
		Stopped,
		Escaped,
	}
	
	public enum EnemySpecies
	{
		Crab=0,
		Shrimp,
		Lobster,
	}

    public enemyState state;
	/// <summary>
	/// Base speed of the enemy.
	/// </summary>
    public float baseSpeed = 2.0f;
	[HideInInspector]
	public float currentSpeedPercent=1.0f;
	public float randomVariance;
	/// <summary>
	/// Amount the speed is decreased when taking damage.
	/// </summary>
    public float damagedMultiplier = 0.75f;
	/// <summary>
	/// Original health points the enemy has.
	/// </summary>
    public int baseHealth = 10;
	/// <summary>
	/// Current health of the enemy.
	/// </summary>
	public int curHealth = 10;
	/// <summary>
	/// Coin count rewarded for killing the enemy, also known as its bounty.
	/// </summary>
    public int currency = 25;
    private float rotationSpeed = 6.0f;
	public float realSpeed;

    public float animationStartTime;
	
	public int emitterID;
	public int EmitterID
	{
		get { return emitterID; }
		set { emitterID = value; }
	}

	public EnemySpecies species;
	public EnemySpecies Species
	{
		get { return species; }
	}

	public Tower attacker;
	public int uniqueID;

	public int UniqueID
	{
		get { return uniqueID; }
		set { uniqueID = value; }
	}

	private EnemyEmission.EmitPosition emitPos;

	public EnemyEmission.EmitPosition EmitPosition
	{
		get { return emitPos; }
		set { emitPos = value; }
	}
		
	public UnityEngine.Vector3 CurrentTargetPoint
	{
		get { 
			return behaviorController.SwimDestination;
		}
	}
	
	
	public bool IsAttacked
	{
		get { return attacker != null; }
	}
	
	public Tower Attacker
	{
		get { return attacker; }
		set
		{
			attacker = value;
		}
	}
	
	
	public GameObject[] eggHolders;

	public Waypoint[] waypoints;
	public Waypoint[] oldWaypoints;

	private TowerBuilder[] towerList;
	private int currentGoalIndex;
	private float nextScanTowerTime;
	private bool swimmer;
	private float currentSpeed;
	private Transform rotateRoot;
	private Animation childAnim;
	private EventList eventList;
	private bool avoiding;
	private Vector3 avoidDir;
	private bool redirected;
	private Quaternion lastRot;
	private Vector3 lastPos;
	private Vector3 currentPathWaypoint;
	private int oldGoal;
	
	public bool IsSwimming
	{
		get { return swimmer; }
		set { swimmer = value; } 
	}
		
	public float Speed
	{
		get
		{
			float speed = 0;
			
			// A zero speed is treated as unrolled: the first read draws a value in baseSpeed ±
			// randomVariance and keeps it, so later reads stay stable. E.g. base 2, variance 0.5
			// gives a fixed value in 1.5..2.5.
			if (Mathf.Approximately(realSpeed,0))
			{
				realSpeed = UnityEngine.Random.Range(baseSpeed - randomVariance, baseSpeed + randomVariance);
			}
			
			// Any damage at all applies damagedMultiplier here, on top of the extra multiplier
			// DealDamage folds into currentSpeedPercent once health drops below 75%.
			if (curHealth < baseHealth)
			{
                speed = realSpeed * damagedMultiplier;
			}
			else
			{
				speed = realSpeed;
			}
			
			// currentSpeedPercent carries both slows and the damage penalty; e.g. real 2, damaged
			// 0.75, percent 0.5 gives 2 * 0.75 * 0.5 = 0.75.
			return speed*currentSpeedPercent;
		}
	}
		
	public EnemyController.enemyType EnemyType
	{
		get { return enemyType; }
	}
	
	
	
	public FishBehavior behaviorController;
			
	/// <summary>
	/// Deal the given damage to our crab.
	/// </summary>
	/// <param name="damage">
	/// Damage to deal.
	/// <see cref="System.Int32"/>
	/// </param>
	public void DealDamage(int damage)
	{
		// Dead, removed, stopped or escaped enemies ignore damage, so Die cannot run twice from
		// later hits.
		if (damage <= 0 || state != enemyState.Moving)
		{
			return;
		}
			
		// The threshold is tested before this hit is subtracted, so the damaged animation starts
		// on the hit after health falls under 75%. animateDamage limits this to once per enemy.
		if (curHealth < (baseHealth * 0.75f) && !animateDamage)
		{
			animateDamage=true;
			if (childAnim!=null)
			{
				if (eggs.Count >0)
				{
					
					// Clip names carry the egg count as a suffix, e.g. two eggs gives
					// "walkWithDamageWithEgg2"; a missing clip is skipped.
					string walkWithEggAndDamage="walkWithDamageWithEgg"+eggs.Count;
								
					if (childAnim[walkWithEggAndDamage]!=null)
					{
						childAnim.CrossFade(walkWithEggAndDamage);
					}
				}
				else
				{
					if (childAnim["walkWithDamage"]!=null)
					{
						childAnim.CrossFade("walkWithDamage");
					}
				}
			}
			
			// Folded into the percent so RestoreSpeed, which only adds back the slow amount, never
			// undoes this penalty.
			currentSpeedPercent *= damagedMultiplier;
			currentSpeed = Speed;
		}
		
		// Reduce health
		curHealth -= damage;
		// Check to see if we are dead
		if (curHealth <= 0)
		{
			Die();
		}	
		
	}
	
    /// <summary>
    /// Redirects the enemy off path, around the source of damage if close enough.
    /// </summary>
    /// <param name="pos">World position of source of damage.</param>
    public void RedirectPath(UnityEngine.Vector3 pos)
    {
        float sideStep = behaviorController.GetSideStep(pos);

        behaviorController.UseTempSwimTo(pos, true, 12f, 5);
       
		behaviorController.SetTempEnemyPosition(sideStep * 1.2f, 12f);
       
    }

    /// <summary>
    /// Reduce the speed by the given percentage for the given duration, restoring speed at the end.
    /// </summary>
    /// <param name="reductionPercent">Amount to reduce the current speed by, percentage based (1 = 100%).</param>
    /// <param name="duration">Duration in time-units (see Timers.Unit).</param>
    public void ReduceSpeed(float reductionPercent, float duration)
    {
        if (eventList == null)
        {
            eventList = new EventList();
            eventList.EventTimer.StartTimer();
        }

        // Slows add up and may push the percent to zero or below; each timed event gives back
        // exactly what it took.
        currentSpeedPercent -= reductionPercent;

        // The amount is boxed as a float; RestoreSpeed rejects any other type.
        eventList.AddTimedEvent(duration, RestoreSpeed, reductionPercent);
		currentSpeed = Speed;

    }

    public void RemoveFromPlay()
    {

		

		// Eggs and coins are handled only when the controller still tracked this enemy, which
		// keeps them from being handled twice.
		if (EnemyController.Instance.RemoveTrackedEnemy(this))
		{
			
			if (eggs.Count>0)
			{
				
				foreach (GameObject egg in eggs)
				{
					egg.transform.parent=null;
					Egg eggItem=egg.GetComponent<Egg>();
					if (eggItem!=null)
					{
						eggItem.FloatBack();
					}
				}
				
				eggs.Clear();
			}
			
			if (GameState.Instance.CurrentPlayMode != GameState.PlayMode.SecureBooty)
			{
				Wallet.Instance.InGameCoins += currency;
			}
        }


		// Counted even when the enemy was no longer tracked.
		LevelState.Instance.NumberCrabsKilled++;

		
        state = enemyState.Removed;
		if (childAnim != null)
		{
			childAnim.Stop();
		}
		
    }

    public void PickedUp()
    {
    }

    public void ResumePath()
    {
		behaviorController.RestoreSideStep();
        behaviorController.AbortTempTarget();
        waypoints = oldWaypoints;
        currentGoalIndex = oldGoal;
        redirected = false;
    }
	/// <summary>
	/// Set the type of crab for this enemy, which will load that various stats on it such as speed and health.
	/// </summary>
	/// <param name="type">Type of crab.</param>
	public void SetType(EnemyController.enemyType type)
	{
		if (GameState.Instance.CrabDB == null)
		{
			Debug.LogError("Crab database not found!");
			return;
		}
		
		// Each enemy type has its own sub-database keyed by the enum name.
		Database subDB = GameState.Instance.CrabDB.GetSubDB(type.ToString(), false);
		
		if (subDB == null)
		{
			Debug.LogError("Cannot find database for "+type.ToString());
			return;
		}
		
		enemyName = type.ToString() + "name";

		// Load the crab values from database
		// Each crab type has its own database file
		baseSpeed = subDB.GetFloatValue("basespeed", 2.0f) * EnemyController.Instance.LevelSpeedScale;
		// Health is scaled then truncated, e.g. 8 * 1.3 = 10.4 gives 10.
		baseHealth = (int)(subDB.GetIntValue("totalhealth", 8) * EnemyController.Instance.LevelDamageScale);
		currency = subDB.GetIntValue("coins", 25);
		
		enemyType = type;
		
		switch (GameState.Instance.CurrentPlayMode)
		{
			case GameState.PlayMode.RoughSeas: baseHealth = (int)(baseHealth * 1.1f);
				baseSpeed *= 1.1f; break;
			case GameState.PlayMode.DavyJones:
				case GameState.PlayMode.SecureBooty: baseHealth = (int)(baseHealth * 1.25f);
				baseSpeed *= 1.25f; break;
			case GameState.PlayMode.ComingStorm: 
				// Health grows 1% per kill without limit, e.g. 50 kills gives ×1.5; the speed
				// bonus is capped at 100 kills, ×2.
				baseHealth = (int)(baseHealth * (1.0f + 0.01f * LevelState.Instance.NumberCrabsKilled));
				baseSpeed *= (1.0f + 0.01f * Mathf.Clamp(LevelState.Instance.NumberCrabsKilled,0,100));	break;
		
		}
		
		// curHealth is set after the play-mode scaling, so the enemy starts at full health in
		// every mode.
		curHealth = baseHealth;
		
		// Species comes from the name text; anything matching neither keyword keeps its existing
		// value.
		if (enemyName.ToLower().Contains("shrimp"))
		{
			species=EnemySpecies.Shrimp;
		}
		
		if (enemyName.ToLower().Contains("lobster"))
		{
			species=EnemySpecies.Lobster;
		}
	}

	/// <summary>
	/// Sets the waypoints used for navigation.
	/// </summary>
	/// <param name="wps">List of waypoints.</param>
    public void SetWaypoints(Waypoint[] wps)
    {
        waypoints = wps;
    }

    #region EnemyCallbacks
	
	public void NotifyWayPointReached(int waypoint)
	{

	}
	
	public void NotifyNewPath()
	{
		
	}
	
	/// <summary>
	/// Callback invoked when the enemy reaches the end of its path.
	/// </summary>
    public void NotifyEndOfPath()
    {
        EnemyController.Instance.CrabEscape(this);
        state = enemyState.Escaped;

        // Eggs carried off the end are destroyed rather than floated back.
        foreach (GameObject egg in eggs)
        {
            Destroy(egg);
        }

        eggs.Clear();
	
		
		// Tells every tower to stop tracking this enemy.
		UpdateTowerTracking(false);
		
    }

	/// <summary>
	/// Gets the distance until the end of the current path.
	/// </summary>
	/// <returns>
	/// A <see cref="System.Single"/>
	/// </returns>
	public float DistanceToEndOfPath
	{
		get { return behaviorController.DistanceToEnd; }
	}

    #endregion
	

    /// <summary>
    /// Process that runs when the enemy reaches 0 health.
    /// Handles this crab's dying, including graphical effects.
    /// </summary>
    private void Die()
    {
		// Clears the viewer so it does not keep showing a dead enemy.
		if (EnemyViewer.Instance.CurrentEnemy == this)
		{
			EnemyViewer.Instance.SetEnemy(null);
		}
		
        // Clean up any objects we are tracking
		UpdateTowerTracking(false);
		
		SoundEffect.Instance.Play(Sfx.Effect.CrabDie, gameObject.transform.position, 1f, AudioManager.AudioPriority.Normal);
		
		SelviroAchievements.Instance.Crunch500.Count++;
		SelviroAchievements.Instance.Crunch1000.Count++;
		SelviroAchievements.Instance.Crunch5000.Count++;
		SelviroAchievements.Instance.Crunch10000.Count++;
		SelviroAchievements.Instance.Crunch25000.Count++;
		SelviroAchievements.Instance.Crunch50000.Count++;
		
		
		if (EnemyController.Instance.RemoveTrackedEnemy(this))
		{
			if (eggs.Count>0)
			{
				foreach (GameObject egg in eggs)
				{
					egg.transform.parent=null;
					Egg eggItem=egg.GetComponent<Egg>();
					if (eggItem!=null)
					{
						eggItem.FloatBack();
					}
				}
				
				eggs.Clear();
			}
			
			if (GameState.Instance.CurrentPlayMode != GameState.PlayMode.SecureBooty)
			{
				Wallet.Instance.InGameCoins += currency;
			}
			
			
			LevelState.Instance.NumberCrabsKilled++;
			
			// Walkers play "die" once and shrink after its length; swimmers loop "swimdie" and
			// shrink straight away. The shrink waits a further 1.5 s of game time in either case.
			if (!IsSwimming)
			{
				if (childAnim != null && childAnim["die"] != null)
				{
					childAnim.wrapMode = WrapMode.ClampForever;
					childAnim.Play("die");
					LevelState.Instance.AddEvent(childAnim["die"].length, StartShrink);
				}
				else
				{
					StartShrink();
				}
				
			}
			else
			{
				if (childAnim != null && childAnim["swimdie"] != null)
				{
					childAnim.wrapMode = WrapMode.Loop;
					childAnim.Play("swimdie");
				}
				StartShrink();
			}
			
		}
		
        // Set after the tracked branch, so an untracked enemy still ends up Dead.
        state = enemyState.Dead;
		behaviorController.state = FishBehavior.State.Rest;
		if (EnemyController.Instance.Shell != null && GameState.Instance.CurrentPlayMode != GameState.PlayMode.SecureBooty)
		{
			
			// The int overload excludes the upper bound, so one or two shells drop.
			int dropNum=UnityEngine.Random.Range(1,3);
			for (int i=0;i<dropNum;i++)
			{
				Instantiate(EnemyController.Instance.Shell,transform.position+new Vector3(0,1,0),Quaternion.identity);
			}
		}
		
    }
	
	private void StartShrink()
	{
		StartCoroutine("FadeAndShrink",1.5f);
	}
	
	private IEnumerator FadeAndShrink(float waitToStart)
	{
		
		// Uses LevelState game time, so the delay holds while that clock is stopped.
		float startTime = LevelState.Instance.GameTime + waitToStart;
		
		while (startTime >LevelState.Instance.GameTime)
		{
			yield return 0;
		}
		
		Timers.Interval fadeTimer=new Timers.Interval(2.5f);
		
		fadeTimer.StartTimer();
		
		Vector3 pos=transform.position;
		Vector3 scale=transform.localScale;
		
		
		
		while (!fadeTimer.IsDone)
		{
			pos.y-=4f*Time.deltaTime;
			// This multiplies scale by a per-frame factor and the value is not applied to the
			// transform; only the sink moves the object.
			scale*=0.9f*Time.deltaTime;
			transform.position=pos;		
			
			yield return 0;
		}
		
		// A spike stuck in the enemy is unparented first so destroying the enemy does not destroy
		// it.
		SpikeShot spike=GetComponentInChildren(typeof(SpikeShot)) as SpikeShot;
		
		if (spike!=null)
		{
			spike.gameObject.transform.parent=null;
		}
		
		
		Destroy(this.gameObject);
	}
	
	private Transform FindRootBone(SkinnedMeshRenderer smr)
	{
		
		Transform body=null;
		Component[] allChildren=gameObject.GetComponentsInChildren(typeof(Transform));
		
		
		foreach (Transform child in allChildren)
		{
			// A child whose name contains "body" wins; the skeleton search runs only without one.
			if (child.name.Contains("body"))
			{
				body=child;
				break;
			}
			
		}
		
		if (body == null)
		{
			Transform[] bones = new Transform[smr.bones.Length];
			Transform[] topLevelChildren = (Transform[]) transform.root.GetComponentsInChildren<Transform>();
			int numBones = bones.Length;
			
			// find bones in transform
			for (int i = 0; i < numBones; i++) 
			{ 
				string boneName = smr.bones[i].name;
				// Bones are matched by name among all children of the hierarchy root.
				bones[i] = Array.Find(topLevelChildren, (trans)=>trans.name == boneName);
			}
			
			var childIndex  = new int[numBones];
			Transform rootBone = bones[0];
			
			for (int i = 0; i < numBones; i++) 
			{
				// A bone whose parent is not in the bone list is a root; the last such bone found
				// is returned.
				childIndex[i] = Array.IndexOf(bones, bones[i].parent);
				
				if (childIndex[i] < 0) 
				{
					rootBone = bones[i];
				}
			}
			
			return rootBone;
		}
		
		return body;
	}

	private bool animateDamage;

    /// <summary>
    /// Gets the health percent.
    /// </summary>
    /// <returns>The health in the format of a float, not a percentage.</returns>
    public float GetHealthPercent()
    {
        // Returns a fraction, e.g. 5 of 10 gives 0.5.
        return (float)curHealth / (float)baseHealth;
    }

    /// <summary>
    /// Returns the number of eggs this crab is currently holding.
    /// </summary>
	public int NumberOfEggs
	{
		get { return eggs.Count; }
	}
	
	private string enemyName;
	
	public string Name
	{
		get { return enemyName; }
	}
	
	private EnemyController.enemyType enemyType;
	
	
	[HideInInspector]
    public List<GameObject> eggs;
	
	
    /// <summary>
    /// Callback for when the crab reaches a way point on the generated path.
    /// </summary>
    /// <param name="obj">GameObject the crab has collided with, being a way point.</param>
    private void ReachWaypoint(GameObject obj)
    {
		EggPatch eggPatch=obj.GetComponent<EggPatch>();
		
		if (eggPatch!=null)
		{
			Component [] childList=GetComponentsInChildren(typeof(Transform));
		 	
			foreach (Transform child in childList)
			{
				// Every attach point takes an egg from the patch if one is available, so one pass
				// can pick up several eggs.
				if (child.name.Contains("egg_attach") ||child.name.Contains("attach_egg"))
				{
	
					GameObject eggGo=eggPatch.GetEgg();
					if (eggGo != null)
					{
						
						eggPatch.NotifyEggSteal(Species==EnemySpecies.Crab);
						
						// take the egg
						eggGo.transform.parent=child;
						
						Egg egg=eggGo.GetComponent<Egg>();
						egg.PickUp();
						
						eggs.Add(eggGo);
					}
				}
				
			}
		
			if (childAnim != null		 )
			{
				if (eggs.Count>0)
				{
					if (curHealth < baseHealth)
					{
						if (childAnim["walkWithDamageWithEgg"+eggs.Count]!=null)
						{
							childAnim.CrossFade("walkWithDamageWithEgg"+eggs.Count);
						}
					}
					else
					{
						if (childAnim["walkWithEgg"+eggs.Count]!=null)
						{
							childAnim.CrossFade("walkWithEgg"+eggs.Count);
						}
					}
				}
				
			}
		
		}
		
		if (waypoints !=null)
		{
        	// Move towards next waypoint
        	if (currentGoalIndex < waypoints.Length - 1)
        	{
				currentGoalIndex += 1;
        	}
        	// End of the path has been reached!  
        	else if (!redirected)
		    {

        	}
		}
    }

    /// <summary>
    /// Restores the speed after being reduced for the given amount.
    /// Used in conjunction with event timers.
    /// </summary>
    /// <param name="data">The amount to speed increase by.</param>
    private void RestoreSpeed(object data)
    {
        // Make sure it is valid (float) data
        if (data.GetType() != typeof(float))
        {
            Debug.LogError("Invalid data sent to the RestoreSpeed callback, expecting float, got " + data.GetType());
            return;
        }

		float speedToGiveBack=(float) data;
		
        currentSpeedPercent += speedToGiveBack;
		currentSpeed = Speed;
    }
	
	
	

    #region CrabEvents
    public override void OnInputRelease(bool releasedOverObject)
    {
        if (releasedOverObject && state != enemyState.Dead)
        {
            EnemyViewer.Instance.SetEnemy(this);
        }
        base.OnInputRelease(releasedOverObject);
    }
    #endregion

    #region MonoBehavior-Stuffs
    // Use this for initialization
    void Start()
    {

			
		if (behaviorController==null)
		{
			behaviorController=GetComponent<FishBehavior>();
		}
		
		
       
        animationStartTime = Time.timeSinceLevelLoad + UnityEngine.Random.Range(0.0f, 1.0f);
        nextScanTowerTime = Time.timeSinceLevelLoad + UnityEngine.Random.Range(0.0f, 1.0f);

        towerList = (TowerBuilder[])UnityEngine.Object.FindObjectsOfType(typeof(TowerBuilder));
        // Set up our values
        eggs = new List<GameObject>();
        currentGoalIndex = 0;

        // Acquire needed items
        if (childAnim == null)
		{
			childAnim = GetComponentInChildren(typeof(Animation)) as Animation;
		}
        SkinnedMeshRenderer rend = GetComponentInChildren(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;

        if (rend)
        {
            rotateRoot = FindRootBone(rend);
        }

        // Look for default character controllers
        var go = gameObject;
        // A kinematic body without gravity is added so trigger events fire for this collider.
        if (rigidbody == null)
        {
            go.AddComponent<Rigidbody>();
            rigidbody.isKinematic = true;
            rigidbody.useGravity = false;
        }

        if (gameObject.collider == null)
        {
            SphereCollider cap = go.AddComponent<SphereCollider>();
            cap.isTrigger = true;
            cap.radius = 1.5f;
        }
        currentSpeed = Speed;
        // The UI layer is the enemy layer other code filters on.
        go.layer = Layers.UI;

    }
	private void OnTriggerEnter(Collider collider)
    {
		
		EggPatch eggPatch=collider.gameObject.GetComponent<EggPatch>();
		if (eggPatch!=null)
		{
			ReachWaypoint(collider.gameObject);
			
		}
		
		
		Egg egg=collider.gameObject.GetComponent<Egg>();
		
		if (egg!=null && state==enemyState.Moving && egg.CanPickUp)
		{
			
			Transform [] childList=GetComponentsInChildren<Transform>();
		 	
			foreach (Transform child in childList)
			{
				// Names are compared in lower case here, unlike the patch pickup path.
				if (child.name.ToLower().Contains("egg_attach") ||child.name.ToLower().Contains("attach_egg"))
				{
	
					Egg eggItem = child.gameObject.GetComponentInChildren(typeof(Egg)) as Egg;
					
					// Only an empty attach point takes the egg; the method returns after the
					// first, so one trigger picks up at most one egg.
					if (eggItem==null)
					{
						egg.StopFloating();
						
						// take the egg
						egg.gameObject.transform.parent=child;
						
						egg.PickUp();
						
						eggs.Add(egg.gameObject);
						
						FishBehavior fish=GetComponent<FishBehavior>();
						
						// Holding an egg sends the fish back home.
						fish.ReturnHome();
						
						if (curHealth < baseHealth)
						{
							if (childAnim["walkWithDamageWithEgg"+eggs.Count]!=null)
							{
								childAnim.CrossFade("walkWithDamageWithEgg"+eggs.Count);
							}
						}
						else
						{
							if (childAnim["walkWithEgg"+eggs.Count]!=null)
							{
								childAnim.CrossFade("walkWithEgg"+eggs.Count);
							}
						}
						return;
					}
				}
				
			}
		}
		
    }
    private void Avoid()
    {
        if (!avoiding)
        {
            return;
        }

        // Moves away from avoidDir on the horizontal plane only.
        Vector3 heading = transform.position - avoidDir;
        heading = heading.normalized;
        heading *= currentSpeed * Time.deltaTime;
        heading.y = 0;
        transform.Translate(heading);
    }

    private void StopAvoiding()
    {
        avoiding = false;
    }
	
	
	private void UpdateTowerTracking(bool enableTracking)
	{
		
		
		if (towerList!=null)
		{
			
			// Range is measured from a point ahead of the enemy, Speed * 1.5 along its forward, so
			// towers react a little early.
			Vector3 projectionPos = gameObject.transform.position + (gameObject.transform.forward * Speed*1.5f);
			
			foreach (TowerBuilder tower in towerList)
			{
				if (tower.CurrentTower!=null)
				{
				
					// Only Longnose towers can track a swimming enemy.
					if (IsSwimming && tower.CurrentTower.TypeOfTower !=Tower.TowerType.Longnose)
					{
						tower.CurrentTower.UpdateEnemyTracking(this,false);
					}
					else
					{
					
						Vector3 heading = tower.CurrentTower.gameObject.transform.position - projectionPos;
				
						// Octopus towers past stage 1 track only enemies in front of the tower: a
						// positive dot of the heading with the tower's forward.
						if (enableTracking && tower.CurrentTower.TypeOfTower == Tower.TowerType.Octopus && tower.TowerStage>1)
						{
							Vector3 targetVector = Vector3.Normalize(heading);
							
							if (Vector3.Dot(targetVector,tower.CurrentTower.gameObject.transform.forward)>0)
							{
								tower.CurrentTower.UpdateEnemyTracking(this,enableTracking && heading.magnitude <=tower.CurrentTower.Range);
								
							}
							else
							{
								tower.CurrentTower.UpdateEnemyTracking(this,false);
							}
						}
						else
						{
							tower.CurrentTower.UpdateEnemyTracking(this,enableTracking && heading.magnitude <=tower.CurrentTower.Range);
						}
					}
				}
			}
		}
	}
	
	
	private void CheckCollision()
    {
    }
		

    // Update is called once per frame
    private void Update()
    {
		
		if (Time.timeSinceLevelLoad > nextScanTowerTime)
		{
			// Rescans happen 1/Speed seconds apart, e.g. speed 2 gives every 0.5 s; faster enemies
			// are scanned more often. A zero speed makes this infinite and stops further scans.
			nextScanTowerTime = Time.timeSinceLevelLoad + (1/Speed);
			
			if (state ==enemyState.Moving)
			{
			UpdateTowerTracking(true);
			}
		}
		
		if (childAnim != null)
		{
		if ( Time.timeSinceLevelLoad > animationStartTime && childAnim["walk"]!=null)
		{
            // MaxValue makes the walk start run once; the random start offset staggers enemies.
            animationStartTime = Single.MaxValue;
            childAnim.Play("walk");
            childAnim.wrapMode = WrapMode.Loop;
			}
		}
       

        if (curHealth <= 0 || state != enemyState.Moving)
        {
            return;
        }
		
        
		if (!LevelState.Instance.gameTimer.IsTimerRunning)
		{
			return;
		}
		
    }
    #endregion
}
