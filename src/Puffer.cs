using UnityEngine;
using System.Collections;

[AddComponentMenu("SelviRo/In-Game/Tower/Puffer")]
public class Puffer : Tower
{

	/// <summary>
	/// The current step of a morph sequence. None means the tower is free to start another.
	/// </summary>
	public enum AttackState
	{
		Attacking,
		BlowingBubbles,
		GrabbingRock,
		ShootingRock,
		Upgrading,
		Selling,
		None
	};
	/// <summary>
	/// Only one action is held at a time. None means the tower falls back to the spike attack.
	/// </summary>
	public enum ActionQueue
	{
		BlowBubbles = 0,
		ShootRock = 1,
		Sell = 2,
		Upgrade = 3,
		None = 4
	}
	//Prefabs and Shaders
	public Shader morphObjectShader;
	public GameObject needleEffect;
	public GameObject bubbleEffect;
	public GameObject singleBubble;
	public GameObject cannonRock;
	//Other
	public GameObject centerObject;
	//Private Variables
	private Renderer fishRenderer;
	private MorphMesh morphMesh;
	private GameObject morphObject;
	private Renderer morphRenderer;
	private Timers.Interval morphTimer = null;
	private bool morphReady = false;
	private GameObject bubbles;
	private GameObject currentRock;
	private bool restoreTower = false;
	//Control
	public AttackState attackState = AttackState.None;
	public ActionQueue actionQueue = ActionQueue.None;
	//The needle effect
	public SpikeShot[] needles;
	//Rotation
	private Quaternion? lastRot = null;
	private Vector3? lastPos = null;
	private float rotationSpeed = 6f;
	public override TowerType TypeOfTower {
		get { return TowerType.Puffer; }
	}
	
	void Start ()
	{
		StartCoroutine("SetUpMorph");
	}
	
	/// <summary>
	/// Does nothing without a target or while a morph is running. Queued Sell and Upgrade are
	/// handled in Update, not here.
	/// </summary>
	public override void Attack ()
	{
		//If we are attacking something. Let's make sure we are always attacking something no matter what.
		if (currentEnemy == null) {
			return;
		}
		//Ok we are working on a attack. Lets not change it
		if (attackState != AttackState.None) {
			return;
		}
		switch (actionQueue) {
		case ActionQueue.BlowBubbles:
			BubbleAttack ();
			break;
		case ActionQueue.ShootRock:
			CannonAttack ();
			break;
		case ActionQueue.None:
			SpikeAttack ();
			break;
		}
	}
	
	/// <summary>
	/// 2 queues bubbles and 3 queues the rock. Other numbers are ignored, and so is any request
	/// while something is queued.
	/// </summary>
	public override void SpecialAttack (int attackNumber)
	{
		//If we are queued. Don't add more actions to queue
		if (actionQueue != ActionQueue.None) {
			return;
		}
		switch (attackNumber) {
		case 2:
			actionQueue = ActionQueue.BlowBubbles;
			break;
		case 3:
			actionQueue = ActionQueue.ShootRock;
			break;
		}
	}

	/// <summary>
	/// Overwrites any queued attack. The upgrade starts from Update once the current morph is done.
	/// </summary>
	public override void StartUpgrading ()
	{
		actionQueue = ActionQueue.Upgrade;
	}

	public override void StartSelling ()
	{
		actionQueue = ActionQueue.Sell;
	}
	#region Attack Animation
	private void BubbleAttack ()
	{
		attackState = AttackState.BlowingBubbles;
		Morph ();
	}

	private void BlowBubbles ()
	{
		if (bubbleEffect == null) {
			Debug.LogError ("Bubble effect is not assigned to the puffer.");
			return;
		}
		//Instantiate the bubbles and point them where the puffer is supposed to be
		bubbles = (GameObject)Instantiate (bubbleEffect);
		bubbles.transform.parent = this.fish.transform;
		Quaternion rot = this.fish.transform.rotation;
		rot.SetLookRotation (this.fish.transform.forward, this.fish.transform.up);
		bubbles.transform.localPosition = morphObject.transform.localPosition;
		//We need to delete the bubbles after they are done
		if (bubbles.GetComponent<ParticleSystem> ()) {
			bubbles.GetComponent<ParticleSystem> ().Play ();
			// The effect lives for its duration plus one particle lifetime, so the last particles
			// can fade out.
			Destroy (bubbles, bubbles.GetComponent<ParticleSystem> ().startLifetime + bubbles.GetComponent<ParticleSystem> ().duration);
		}

		//Let's make the area that the Bubbles push enemies in
		GameObject interactiveBubbles = new GameObject ("BubbleTrap");
		// The trap is a separate object at the tower with a radius-8 trigger, so it is not
		// parented to the fish.
		interactiveBubbles.transform.position = this.transform.position;
		SphereCollider bubbleSphere = interactiveBubbles.AddComponent<SphereCollider> ();
		bubbleSphere.radius = 8.0f;
		bubbleSphere.isTrigger = true;
		Bubbles bubblesScript = interactiveBubbles.AddComponent<Bubbles> ();
		bubblesScript.StartTrapping (singleBubble);
		StartCoroutine ("SpinBubbles");
	}

	private void SpikeAttack ()
	{
		//If our spike attack is on cooldown let's not spike people
		if (CooldownManager.Instance.IsOnCooldown (this, 0)) {
			return;
		}
		attackState = AttackState.Attacking;
		Morph ();
	}
	
	private void FireNeedles ()
	{
		//ok we need to do damage
		int damage = towerBuilder.TowerDamage (TowerType.Puffer, false);
		EnemyController.Instance.DealDamageToEnemiesInRange (this, damage);
		if (!needleEffect) {
			Debug.LogError ("Needle Effect is not assigned.");
			return;
		}
		if(!fish)
		{
			return;	
		}
		SoundEffect.Instance.Play ("Longnose_shooting_pebble_A", gameObject.transform.position);//This kind of kills it with all the other sounds. :|
		if (needles != null) {
			int index = 0;
			Vector3 pos = towerBuilder.transform.position;
			//Launch the Needles at the Enemies
			EnemyController.Instance.EnumerateEnemiesInRange(pos, Range, e => {
				if (index < needles.Length)
				{
					Vector3 dir = e.transform.position - pos;
					if (needles [index] != null) {
						needles [index].Launch (dir, centerObject);
					}				
					index = index + 1;
				}
				else
				{
					return false;
				}
				return true;
			});
			// Launch the rest of the Needles in random Directions.
			for (int i = index; i < needles.Length; i++) {
				// The y range 0.1 to 1 always sends unused needles upward.
				Vector3 dir = new Vector3 (UnityEngine.Random.Range (-1.0f, 1.0f), UnityEngine.Random.Range (0.1f, 1.0f), UnityEngine.Random.Range (-1.0f, 1.0f));
				if (needles [i] != null) {
					needles [i].Launch (dir, centerObject);
				}
			}
		}
	}
	
	#endregion
	#region Cannon Shoot Animation
	private void CannonAttack ()
	{
		attackState = AttackState.GrabbingRock;
		Morph ();
	}

	#endregion
	#region Morphing
	private void Morph ()
	{
		//Lets make sure our morphs are ready
		if (!morphReady || !fishRenderer) {
			attackState = AttackState.None;
			return;
		}
		//Lets tell the renderer we need it to show our morph
		fishRenderer.enabled = false;
		morphRenderer.enabled = true;
		string animation = "inflate";
		float morphSpeed = 2f;
		//Set the start point of our morph
		switch (attackState) {
		//If we are about to attack, let's inflate.
		case AttackState.GrabbingRock:
			animation = "grabRock";
			morphSpeed = 1;
			// The grab animation chains into ShootRock once it has played through. Its time is
			// length divided by speed, so a 2 second clip at speed 1 waits 2 seconds.
			Invoke ("ShootRock", towerObject.animation [animation].length / morphSpeed);
			break;
		case AttackState.Attacking:
		case AttackState.BlowingBubbles:
			// Needles and bubbles are released in MorphReverse at full inflation. A 1 second
			// inflate clip at speed 2 triggers it after 0.5 seconds.
			Invoke ("MorphReverse", towerObject.animation [animation].length / morphSpeed);
			break;
		}
		towerObject.animation [animation].speed = morphSpeed;
		towerObject.animation.Play (animation);
		if (morphTimer != null) {
			morphTimer.StopTimer ();
		}
		//We want our morph to take the same time as the animation so it looks believable
		morphTimer = new Timers.Interval (towerObject.animation [animation].length / morphSpeed);
		// These per-stage transforms match the ones in SetUpMorph. Stage 2 and any higher stage
		// fall through to default.
		switch (currentStage) {
		case 0:
			morphObject.transform.localPosition = new Vector3 (-.1235059f, 4.465611f, -.8547533f);
			morphObject.transform.localRotation = Quaternion.Euler (new Vector3 (87.31773f, 77.44741f, 86.76174f));
			morphObject.transform.localScale = new Vector3 (.1394159f, .1394159f, .1394159f);
			break;
		case 1:
			morphObject.transform.localPosition = new Vector3 (-.1392389f, 4.190359f, -.8716759f);
			morphObject.transform.localRotation = Quaternion.Euler (new Vector3 (87.29650f, 88.59413f, 97.89616f));
			morphObject.transform.localScale = new Vector3 (.1867012f, .1867012f, .1867012f);
			break;
		default:
			morphObject.transform.localPosition = new Vector3 (-.08843481f, 3.722664f, -.853892f);
			morphObject.transform.localRotation = Quaternion.Euler (new Vector3 (87.29650f, 88.59413f, 98.03619f));
			morphObject.transform.localScale = new Vector3 (.2576354f, .2576354f, .2576354f);
			break;
		}
		//Transition from the deflate to inflate
		
		morphMesh.MorphAutomatic (morphTimer);
		morphTimer.SetTimerDirection (Timers.TimeDirection.Forward);
		morphTimer.SetInterpolationStyle (Timers.InterpolationStyle.RampUp);
		morphTimer.StartTimer ();
	}
	
	private void MorphReverse ()
	{
		string animation = "deflate";
		float morphSpeed = 2f;
		// Sets the deflate clip and releases the payload for the current state. ShootingRock only
		// changes the clip, since the rock is spawned by ReleaseRock.
		switch (attackState) {
		case AttackState.Attacking:
			FireNeedles ();
			break;
		case AttackState.BlowingBubbles:
			BlowBubbles ();
			animation = "deflate2";
			morphSpeed = 1f;
			break;
		case AttackState.ShootingRock:
			animation = "spitRock";
			morphSpeed = 1;
			break;
		}
		towerObject.animation [animation].speed = morphSpeed;
		towerObject.animation.Play(animation);
		// Stops the forward timer so it does not keep driving the mesh alongside the reverse one.
		morphTimer.StopTimer ();
		morphTimer = new global::Timers.Interval (towerObject.animation [animation].length / morphSpeed);
		morphMesh.MorphAutomatic (morphTimer);
		morphTimer.SetTimerDirection (global::Timers.TimeDirection.Reverse);
		morphTimer.SetInterpolationStyle (global::Timers.InterpolationStyle.RampUp);
		morphTimer.StartTimer ();
		// FinishedMorph is the only place attackState returns to None, so every morph path has to
		// reach this call.
		Invoke ("FinishedMorph", towerObject.animation [animation].length / morphSpeed);
	}
	#endregion

	private void ShootRock ()
	{
		attackState = AttackState.ShootingRock;
		//Find A New Enemy if the one we were attacking is out of bounds.
		if (currentEnemy == null) {
			currentEnemy = FindEnemy ();
		}
		//if there is no enemy to shoot, try again in a second
		if (currentEnemy == null && LevelState.Instance.state == LevelState.State.Playing) {
			Invoke ("ShootRock", 1f);
			return;
		}
		towerObject.animation.Play ("spitRock");
		// Spawns the rock 0.03 seconds into the spit, from wherever the "rock" child is at that
		// moment.
		Invoke ("ReleaseRock", .03f);
		MorphReverse ();
	}
	
	private void ReleaseRock ()
	{
		//Find the rock
		Transform rockTransform = null;
		// If several children are named "rock", the last one enumerated is used.
		foreach (Transform t in GetComponentsInChildren(typeof(Transform))) {
			if (t.name == "rock") {
				rockTransform = t;
			}
		}
		if (rockTransform != null && cannonRock != null) {
			currentRock = (GameObject)Instantiate (cannonRock, rockTransform.position, rockTransform.rotation);
			//Set up the cannon
			PufferCannon cannon = (PufferCannon)currentRock.GetComponent (typeof(PufferCannon));
			if (cannon != null) {
				cannon.Launch (currentEnemy);
			}
		}
	}
	
	private void FinishedMorph ()
	{
		//Our queue is empty unless we requeue it. If our queue is empty it will idle
		//Our Fish is ready for processing.
		//Puffer will always try to get back to bubbles and idling versus spiking after shooting a rock
		if (attackState == AttackState.BlowingBubbles && actionQueue == ActionQueue.BlowBubbles) {
			actionQueue = ActionQueue.None;
		}
		//Puffer will always fire rock if there is a rock ready and he has time to fire (picked a spot)
		if (attackState == AttackState.ShootingRock && actionQueue == ActionQueue.ShootRock) {
			actionQueue = ActionQueue.None;
		}
		attackState = AttackState.None;
		towerObject.animation.Play ("idle1");
		morphRenderer.enabled = false;
		fishRenderer.enabled = true;
		//Start Spikes Cooldown
		CooldownManager.Instance.AddCooldown (this, 0);
	}

	public override void TowerBuilt ()
	{
		// Lets SetUpMorph skip its wait for the Ready state. SetUpMorph clears the flag again once
		// the morph is built.
		restoreTower = true;
		base.TowerBuilt ();
	}

	private IEnumerator SetUpMorph ()
	{
		//Our tower is being upgraded, let's reset

		if (state == TowerState.Upgrading) {
			if (fishRenderer) {
				fishRenderer.enabled = true;
			}
			if (morphRenderer) {
				morphRenderer.enabled = false;
			}
			if (morphObject) {
				morphObject.transform.parent = null;
			}
		}
		morphReady = false;
		//Wait for our fish to be ready. This may be several seconds and we don't want to unsync the morph.
		while (state != TowerState.Ready && !restoreTower) {
			yield return new WaitForSeconds (2);
		}
		while (fish == null) {
			yield return 0;
		}
		Debug.Log ("Setting up morph: " + state);
		while (currentStage == null) {
			yield return 0;
		}
		//If our Morph isn't ready, lets set it up
		// morphReady stays false on every early exit below, so Morph does nothing until setup
		// completes.
		fishRenderer = fish.gameObject.GetComponent (typeof(Renderer)) as Renderer;
		if (!fishRenderer) {
			Debug.LogError ("No Renderer on fish object, can't set up morph.");
			yield break;
		}
		if (!morphObject) {
			morphObject = new GameObject ("MorphObject");
			morphObject.AddComponent (typeof(MeshFilter));
		}
		Transform attachPoint = fish;
		//Technically the body1 is what we should be using, but the first stage brings it in.
		foreach (Transform t in attachPoint.GetComponentsInChildren(typeof(Transform))) {
			if (t.name == "body1") {
				attachPoint = t;
			}
		}
		morphObject.transform.parent = fish;
		switch (currentStage) {
		case 0:
			morphObject.transform.localPosition = new Vector3 (-.1235059f, 4.465611f, -.8547533f);
			morphObject.transform.localRotation = Quaternion.Euler (new Vector3 (87.31773f, 77.44741f, 86.76174f));
			morphObject.transform.localScale = new Vector3 (.1394159f, .1394159f, .1394159f);
			break;
		case 1:
			morphObject.transform.localPosition = new Vector3 (-.1392389f, 4.190359f, -.8716759f);
			morphObject.transform.localRotation = Quaternion.Euler (new Vector3 (87.29650f, 88.59413f, 97.89616f));
			morphObject.transform.localScale = new Vector3 (.1867012f, .1867012f, .1867012f);
			break;
		default:
			morphObject.transform.localPosition = new Vector3 (-.08843481f, 3.722664f, -.853892f);
			morphObject.transform.localRotation = Quaternion.Euler (new Vector3 (87.29650f, 88.59413f, 98.03619f));
			morphObject.transform.localScale = new Vector3 (.2576354f, .2576354f, .2576354f);
			break;
		}
		//Copy the renderer
		if(!morphRenderer)
		{
			morphRenderer = morphObject.AddComponent (typeof(MeshRenderer)) as MeshRenderer;	
		}
		if (morphRenderer) {
			// The morph copies the fish materials, then swaps the shader on the first material
			// only.
			morphRenderer.materials = fishRenderer.materials;
			//Shader Setup
			morphRenderer.material.shader = morphObjectShader;
			morphRenderer.useLightProbes = true;
			//He will not be morphing at first, so let's not start showing the morph renderer
			morphRenderer.enabled = false;
		}

		if (!morphMesh) {
			morphMesh = morphObject.AddComponent (typeof(MorphMesh)) as MorphMesh;
		}
		MeshBuilder inflated = null;
		MeshBuilder deflated = null;
		switch (currentStage) {
		case 0:
			deflated = new PufferDeflatedSmall ();
			inflated = new PufferInflatedSmall ();
			break;
		case 1:
			deflated = new PufferDeflatedMedium ();
			inflated = new PufferInflatedMedium ();
			break;
		case 2:
			deflated = new PufferDeflatedLarge ();
			inflated = new PufferInflatedLarge ();
			break;
		}
		// Stages other than 0 to 2 leave the morph unprepared.
		if (deflated == null || inflated == null) {
			yield break;
		}
		morphMesh.meshA = deflated.GetMesh;
		morphMesh.meshB = inflated.GetMesh;
		morphReady = true;
		restoreTower = false;
	}
	//Animates the bubbles by turning them and having them morph
	IEnumerator SpinBubbles ()
	{
		// The spin lasts 2 seconds of real time. At game speed 1 it turns -360 * 2 * 0.018 =
		// -12.96 degrees in total.
		float endTime = Time.time + 2;
		if (bubbles != null) {
			
			while (Time.time < endTime) {
				//The 0.018f here tweaks the total spin amount so that it is identical for lab3 and lab4
				//The magic number is the estimated average (80 bullets / 4500 frame counts)
				//Which means this 0.018f is actually the fire rate of bullet.
				float turnAmount = -360f * Time.deltaTime * GameState.Instance.GameSpeed * 0.018f;
				// The morph object is rotated by the same amount so it stays aligned with the
				// bubble effect.
				bubbles.transform.Rotate (fish.transform.up, turnAmount);
				morphObject.transform.Rotate (fish.transform.up, turnAmount);
				yield return 0;
			}
		}
	}

	void LateUpdate ()
	{
		if (attackState == AttackState.ShootingRock && currentEnemy != null) {
			RotateToFaceTarget (currentEnemy.transform.position, new Vector3 (-90f, 0, 0));
		}
	}

	void RotateToFaceTarget (Vector3 target, Vector3 offset)
	{
		if (fish) {
			if (lastRot == null) {
				lastRot = fish.rotation;
			}if (lastPos == null) {
				lastPos = fish.position;
			}
			// Builds the look direction from the cached position, and x is then offset by -90
			// degrees by the caller.
			Quaternion rot = Quaternion.LookRotation (lastPos.Value - target);
			rot.eulerAngles += offset;
			// At 60 fps and game speed 1, t = 0.0167 * 6 ≈ 0.1, so the fish moves about a tenth of
			// the remaining angle each frame.
			Quaternion targetRot = Quaternion.Lerp (lastRot.Value, rot, Time.deltaTime * rotationSpeed * GameState.Instance.GameSpeed);
			fish.rotation = targetRot;
			//Cache last rotation
			lastRot = fish.rotation;
			lastPos = fish.position;
		}
	}
	
	void Update ()
	{
		//scale animation speed by game speed
		foreach (AnimationState state in towerObject.animation) {
			state.speed = GameState.Instance.GameSpeed;
		}

		if (fish == null) {
			FindSpecialTransforms ();
		}
		if (fish == null) {
			Debug.Log ("Fish Is Null!");
			return;
		}
		//Are we ready to aim and attack?
		if (state != TowerState.Ready) {
			return;
		}
		//Are we trying to attack something
		if (attackState == AttackState.None) {
			if (!towerObject.animation.IsPlaying ("idle1")) {
				towerObject.animation.Play ("idle1");
			}
			//If we are queued, do the morph
			if (actionQueue == ActionQueue.Upgrade) {
				restoreTower = false;
				actionQueue = ActionQueue.None;
				base.StartUpgrading ();
				StartCoroutine ("SetUpMorph");
			} else if (actionQueue == ActionQueue.Sell) {
				actionQueue = ActionQueue.None;
				base.StartSelling ();
			} else if (actionQueue == ActionQueue.ShootRock) {
				currentEnemy = FindEnemy();
				if (currentEnemy != null) {
					Attack ();
				}
			} else {
				currentEnemy = FindEnemy ();
				if (currentEnemy != null) {
					Attack ();
				}
			}
		}
	}

}
