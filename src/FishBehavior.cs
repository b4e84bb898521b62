/*
 * Drives one fish-like object each frame: Update copies the transform into currentPos and
 * currentSwimDir, runs the handler for the current State, and each handler writes the new position
 * and rotation back. Path walking turns a PathFinding result or swimToList into an
 * InterpVector3Array, slides a target point along it at distance plus headStart, and hands that
 * target to DoSwimTo, which steers and moves the fish. ComputeAvoidance may swap the target for
 * one frame, using raycasts spread over frames by scanState. The state checks in Update are
 * separate ifs, so a handler that changes state can cause a later handler to run in the same
 * frame. Enemy and Egg components on the same object change speeds, avoidance settings and
 * end-of-path handling.
 */
using System;
using UnityEngine;


public class FishBehavior : MonoBehaviour
{
/// <summary>
/// Rest has no handler in Update, so a resting fish stays still; WalkPath and WalkPathLoop share
/// DoWalkPath and differ only at the end of the array.
/// </summary>
public enum State
	{
		Rest,
		Flock,
		SwimTo,
		Eat,
		WalkPath,
		WalkPathLoop,
		WalkPathRedirection,
		SwimToRandomList,
		Hover,
		RestAtPoint
		
	};

	/// <summary>
	/// Chosen in the inspector; Start puts the matching GameState shader on a child renderer's
	/// shared material.
	/// </summary>
	public enum ForceShader
	{
		None,
		Fish,
		FishInvert,
		Diffuse,
		DiffuseInverse
	}

	public ForceShader forceMaterialShader;
	/// <summary>
	/// DoSwimTo sets InitialTurn near the target and Swim once the per-frame turn is under 3
	/// degrees; FinalTurn eases the rotation toward swimAngle.
	/// </summary>
	public enum AnimState
	{
		InitialTurn,
		Swim,
		FinalTurn
	};
	
	/// <summary>
	/// Fear raises both the swim and turn rates; Anxious raises only the turn rate (see SwimRate
	/// and TurnRate).
	/// </summary>
	public enum Emotion
	{
		Normal,
		Fear,
		Anxious,
		Hungry
	};
	/// <summary>
	/// Speeds are in units per second and turn rates in degrees, used as a cap on each turn step;
	/// enemies overwrite swimRateNormal from Enemy.Speed every frame.
	/// </summary>
	public float swimRateNormal = 0.5f; 
	public float turnRateNormalDegrees = 45.0f; 
	public float swimRateFast = 1.0f; 
	public float turnRateFastDegrees = 120.0f; 
	public float fishModelAngleForward = 0.0f;
	
	public State state = State.Rest;
	public Emotion emotion = Emotion.Normal;
	public AnimState animState = AnimState.Swim;
	
	public Vector3 swimTo = new Vector3();
	public Vector3[] swimToList;
	public int swimToIndex = 0;
	public Quaternion swimAngle = new Quaternion();
	
	public float flockRadius = 5.0f;
	public GameObject[] schoolFish;
	public Vector3 schoolCenter = new Vector3();
	/// <summary>
	/// How far ahead of distance the path target sits; DoWalkPath nudges it by 0.1 per frame so the
	/// target stays about targetDistance away.
	/// </summary>
	public float headStart = 1.0f;
	/// <summary>
	/// Arc length already covered on array; the target is read at distance plus headStart.
	/// </summary>
	public float distance = 10.0f;
	public float arrayDistance = 10.0f;
	
	/// <summary>
	/// Ray length for the forward and side scans (up and down use half); the two angles set the ray
	/// directions that Start builds.
	/// </summary>
	public float avoidDistance = 1.0f;
	public float avoidAngleSide = 45.0f;
	public float avoidAngleUpDown = 45.0f;
	public PathFinding path = null;
	/// <summary>
	/// Indexes of PathFinding states walked in order; pathStateIndex is the next one to fetch, so
	/// the leg being walked is at pathStateIndex - 1.
	/// </summary>
	public int[] PathStateList;
	public int pathStateIndex = 0;
	public float distanceToEndOfPath = Mathf.Infinity;

	public float targetDistance = 10.0f;
	public bool useAvoidance = false;
	public bool avoidUpDown = false;
	/// <summary>
	/// Sideways offset added to the path target; savedSideStep holds the value from
	/// SetEnemyPosition so a temporary offset can be undone.
	/// </summary>
	public float sideStepDistance = 0.0f;
	private float savedSideStep = 0.0f;
	public float upStepDistance = 0.0f;

	private InterpVector3Array array = null;
	
	private Enemy enemy = null;
	private Egg egg = null;
	/// <summary>
	/// Set at the start of ComputeAvoidance and cleared only when it ends without steering, so it
	/// stays true across frames that steer and makes TurnRate use the fast rate.
	/// </summary>
	private bool avoiding = false;
	public Vector3 leftVector = new Vector3();
	public Vector3 rightVector = new Vector3();
	private Vector3 upVector = new Vector3();
	private Vector3 downVector = new Vector3();
	private bool favorLeft = false;
	
	/// <summary>
	/// Shared by all instances; Start advances it and wraps it after 3, so it cycles from 0 to 3.
	/// </summary>
	private static int avoidCounter = 0;

	public bool snapRotation = false;

	public float distanceFromPath = 0.0f;
	public bool snapToGround = false;
	public bool walkOnGround = false;


	/// <summary>
	/// False while a temporary side step differs from the saved one; this quarters the head start
	/// and disables forward and side hits in ComputeAvoidance.
	/// </summary>
	bool isOnStep = true;
	public bool fullscan = false;
	/// <summary>
	/// The single ray ComputeAvoidance casts this frame unless fullscan is set: 0 forward, 1 left,
	/// 2 right, 3 up, 4 down.
	/// </summary>
	public int scanState = 0;

	private bool restoreFromSave = false;

	/// <summary>
	/// While useTempWalkTo is set, ComputeAvoidance returns this point instead of scanning, until
	/// AbortTempTarget clears the flag.
	/// </summary>
	private Vector3 tempWalkTo = new Vector3();
	private bool useTempWalkTo = false;
	private float useTempDistance = 0.0f;

	/// <summary>
	/// Scale captured in Start; FeedFish grows the fish from this value.
	/// </summary>
	private Vector3 baseScale = Vector3.one;

	
	public void SwimTo(Vector3 location, Quaternion orientation, Emotion emotion)
	{
		state = State.SwimTo;
		swimTo = location;
		swimAngle = orientation;
		animState = AnimState.InitialTurn;
	}
	
	/// <summary>
	/// Flocking moves toward location without ever arriving; DoFlock turns only while the fish is
	/// farther away than flockRadius.
	/// </summary>
	public void FlockTo(Vector3 location, Emotion emotion)
	{
		state = State.Flock;
		swimTo = location;
		animState = AnimState.InitialTurn;
	}

	/// <summary>
	/// Rebuilds the current leg from the node nearest the fish. It moves the PathState's start to
	/// that node for a while, resets the state, and starts WalkPath at the fish's nearest distance
	/// on the new path. Without useNewPathState it uses PathStateList[pathStateIndex - 1], the leg
	/// being walked, because DoWalkPath advances the index after fetching. Afterwards it puts back
	/// the original start and resets the state again.
	/// </summary>
	public void RecalculateCurrentPath(int pathState = 0, bool useNewPathState = false)
	{
		PathFinding.PathState p = null;
		if(!useNewPathState)
		{
			p = path.GetPathState( PathStateList[ pathStateIndex > 0 ? pathStateIndex - 1  : 0]);
		}
		else
		{
			p = path.GetPathState( pathState );
		}

		int savedStart = p.start;
		float dist = 0.0f;
		p.start = path.FindClosestNode( this.gameObject.transform.position, ref dist );
		p.Reset();
		
		InterpVector3Array arr =  p.GetSearchResult().GetUniquePath();
		arr.NormalizeDistance();
		float startDistance = arr.FindNearestPointDistance( this.gameObject.transform.position );
		
		// Clearing this lets SnapPathRotation act again on later path changes.
		RestoreFromSave = false;
		WalkPath(p.GetSearchResult(), startDistance, useNewPathState);

		p.start = savedStart;
		p.Reset();
	}

	/// <summary>
	/// Schedules AbortTempTarget through LevelState after duration, so the temporary target ends by
	/// itself; it only takes effect with useAvoidance on, because ComputeAvoidance returns early
	/// otherwise.
	/// </summary>
	public void UseTempSwimTo(Vector3 location, bool set, float duration, float distance)
	{
		tempWalkTo = location; 
		useTempWalkTo = set;
		useTempDistance = distance;
		LevelState.Instance.AddEvent( duration, AbortTempTarget );
	}
	/// <summary>
	/// Signed horizontal distance from location to the path. It finds the nearest path point and a
	/// second point 2 units further on, then takes the sign from their XZ cross product. Example:
	/// the path heads +z from the origin, the next point is (0,0,2) and location is (1,0,0);
	/// outcome = 0*0 - 2*1 = -2, which is not above zero, so the result is +1. Requires array to be
	/// set.
	/// </summary>
	public float GetSideStep(Vector3 location)
	{
		float distance = array.FindNearestPointDistance(location);
		Vector3 toPoint = array.GetValue(array.GetTFromDistance(distance));
		Vector3 toNextPoint = array.GetValue(array.GetTFromDistance(distance + 2.0f));
		
		float dist = (location - toPoint).magnitude;
		
		float outcome = (toNextPoint.x - toPoint.x)*(location.z - toPoint.z) - (toNextPoint.z - toPoint.z)*(location.x - toPoint.x);
		if (outcome > 0)
		{
			dist *= -1;
		}
		
		return dist;
	}
	
	/// <summary>
	/// Leaves the path for location while array and distance stay as they are; DoSwimTo switches
	/// back to WalkPath once the steered target is within 1 unit.
	/// </summary>
	public void RedirectTo( Vector3 location, Quaternion orientation, Emotion emotion )
	{
		state = State.WalkPathRedirection;
		swimTo = location;
		swimAngle = orientation;
		animState = AnimState.InitialTurn;
	}

	/// <summary>
	/// Searches all given states as one combined path and clears PathStateList, so at the end of
	/// this array DoWalkPath fetches no further legs; distance and headStart keep their current
	/// values.
	/// </summary>
	public void WalkPath( PathFinding p, PathFinding.PathState[] stateList )
	{
		path = p;
		PathStateList = null;
		pathStateIndex = 0;
		array = null;
		
		PathFinding.SearchResult result = p.CreateSearchResult();
		p.SearchMultiStates(stateList,  ref result);
		array = result.GetUniquePath();
	
		SnapPathRotation();
	}
	
	/// <summary>
	/// Starts walking an existing search result at startDistance with no head start, and turns the
	/// fish along the next 1 unit of path. targetDistance is raised to startDistance if it was
	/// smaller. resetPathList false keeps the remaining legs in PathStateList.
	/// </summary>
	public void WalkPath( PathFinding.SearchResult result, float startDistance, bool resetPathList = true )
	{
		path = result.Path;
		if(resetPathList)
		{
			PathStateList = null;
		}
		array = result.GetUniquePath();
		array.NormalizeDistance(1.0f);
		
		distance = startDistance;
		targetDistance = Mathf.Max(targetDistance, startDistance);
		headStart = 0.0f;
		state = State.WalkPath;
		
		float t = array.GetTFromDistance(startDistance);
		float t2 = array.GetTFromDistance(startDistance + 1.0f);
		swimTo = array.GetValue(t);
		arrayDistance = array.Distance;

		Vector3 normal = array.GetValue(t2) - array.GetValue(t);
		normal.Normalize();
		this.gameObject.transform.rotation = Quaternion.LookRotation(normal);
	}

	public float Cost
	{
		get
		{
			return cost;
		}
		set
		{
			cost = value;
		}
	}

	/// <summary>
	/// Writes in a fixed order that Restore reads back in the same order; path, array and
	/// PathStateList are not written, so they must be set up again before Restore.
	/// </summary>
	public void Save(ref SerializeData data)
	{
		data.SetInt(pathStateIndex);
		data.SetFloat(distance);
		data.SetFloat(headStart);
		data.SetVector3(transform.position);
		data.SetQuaternion(transform.rotation); 
	}

	/// <summary>
	/// Expects path and PathStateList to be set already. It reloads the leg at pathStateIndex - 1,
	/// the one being walked when saved, using GetPath rather than GetUniquePath, and sets
	/// targetDistance to 2.
	/// </summary>
	public void Restore(ref SerializeData data)
	{
		pathStateIndex = data.GetInt();
		distance = data.GetFloat();
		headStart = data.GetFloat();
		transform.position = data.GetVector3();
		transform.rotation = data.GetQuaternion();
		targetDistance = 2.0f;

		PathFinding.PathState p = path.GetPathState( PathStateList[ pathStateIndex > 0 ? pathStateIndex - 1  : 0]);
		array = p.GetSearchResult().GetPath();
		
		if (!array.IsNormalized)
		{
			array.NormalizeDistance(1.0f);
		}

		arrayDistance = array.Distance;
	}

	/// <summary>
	/// Setting true refreshes arrayDistance from array, or logs an error if no array exists yet;
	/// while true, SnapPathRotation leaves the restored rotation alone.
	/// </summary>
	public bool RestoreFromSave
	{
		get 
		{ 
			return restoreFromSave; 
		} 
		set 
		{ 
			if( value )
			{
				if(array != null)
				{
					arrayDistance = array.Distance;
				}
				else if(path == null)
				{
					Debug.LogError("Restored but no path available and no array set.");
				}
				else
				{
					Debug.LogError("Restored but the path hasn't been resolved to an array yet");
				}
			}
			restoreFromSave = value;
		}
	}

	/// <summary>
	/// nearestToGround only grows, so a smaller value has no effect; the value is passed to
	/// MapNavigation.SetMinimumHeight for the position, the target and every list point.
	/// </summary>
	public void SceneAlign(float nearest)
	{
		nearestToGround = Mathf.Max(nearestToGround, nearest);
		MapNavigation.SetMinimumHeight( ref currentPos, nearestToGround );
		MapNavigation.SetMinimumHeight( ref swimTo, nearestToGround );
		if(swimToList != null)
		{
			for(int i = 0; i < swimToList.Length; i++)
			{
				MapNavigation.SetMinimumHeight( ref swimToList[i], nearestToGround );
			}
		}
	}

	float cost = 0.0f;
	ReefBuildObject rbo = null;
	void Start()
	{
		// Random.Range with ints excludes the upper bound, so each fish starts on ray 0, 1 or 2
		// and fish cast their single rays on different frames.
		scanState = UnityEngine.Random.Range(0, 3);
		currentSwimRate = SwimRate;
		currentTurnT = 360.0f / TurnRate;
		rbo = this.GetComponent<ReefBuildObject>();
		// Saved reef data supplies the name, the feed count and, under "st", a serialized swim
		// target.
		if( rbo != null && rbo.ReefBuilderDB != null )
		{
			FishName = rbo.ReefBuilderDB.GetStringValue( "nm", string.Empty );
			FeedFish = rbo.ReefBuilderDB.GetIntValue( "fud", 0 );
			if( rbo.ReefBuilderDB.HasString( "st" ) )
			{
				SerializeData d = new SerializeData( rbo.ReefBuilderDB.GetStringValue( "st", string.Empty ) );
				swimTo = d.GetVector3();
			}
		}

		// Looks for a child of the first child whose name contains shadow; Update turns it on or
		// off for enemies.
		if(this.transform.childCount > 0)
		{
			Transform T = transform.GetChild(0);
			if(T != null)
			{
				for(int i = 0; i < T.childCount; i++)
				{
					if(T.GetChild(i).gameObject != null && T.GetChild(i).gameObject.name.ToLower().Contains("shadow"))
					{
						shadowPlane = T.GetChild(i).gameObject;
						break;
					}
				}
			}
		}

		// The shader is set on sharedMaterial, which in Unity changes the material asset and so
		// every renderer using it; the SkinnedMeshRenderer comes first, and any other Renderer is
		// the fallback.
		if( forceMaterialShader != ForceShader.None )
		{
			Shader shad = null;
			switch( forceMaterialShader )
			{
				case ForceShader.Diffuse:
					shad = GameState.Instance.MobileDiffuse;
				break;
				case ForceShader.DiffuseInverse:
					shad = GameState.Instance.MobileDiffuseInverse;
				break;
				case ForceShader.Fish:
					shad = GameState.Instance.FishNormal;
				break;
				case ForceShader.FishInvert:
					shad = GameState.Instance.FishInverse;
				break;
			}

			SkinnedMeshRenderer smr = GetComponentInChildren<SkinnedMeshRenderer>();

			if( smr != null )
			{
				smr.sharedMaterial.shader = shad;
			}
			else
			{
				Renderer r = GetComponentInChildren<Renderer>();
				if(r != null)
				{
					r.sharedMaterial.shader = shad;
				}
			}
		}

		baseScale = this.transform.localScale;
		enemy = this.gameObject.GetComponent<Enemy>();
		egg = this.gameObject.GetComponent<Egg>();
		anim = GetComponentInChildren<Animation>();
		// Random start times spread the idle and swim cycles across fish; the Animator speed gets
		// a 5 percent random spread.
		if(anim != null)
		{
			if(anim["idle"] != null)
			{
				anim["idle"].time = UnityEngine.Random.Range(0.0f, 2.0f);
			}
			if(anim["swim"] != null)
			{
				anim["swim"].time = UnityEngine.Random.Range(0.0f, 2.0f);
			}
		}
		mechanim = GetComponentInChildren<Animator>();
		if(mechanim != null)
		{
			mechanim.speed = UnityEngine.Random.Range(0.95f, 1.05f) * animationSpeedScale;
		}

		// Path states begin at the first list point; SwimToRandomList picks any point.
		if(state == State.WalkPathLoop || state == State.WalkPath)
		{
			if(swimToList != null)
			{
				swimTo = swimToList[0];
			}
		}
		
		if(state == State.SwimToRandomList && swimToList != null)
		{
			swimTo = swimToList[UnityEngine.Random.Range(0, swimToList.Length)];
		}

		avoidCounter ++;
		if(avoidCounter > 3)
		{
			avoidCounter = 0;
		}
		
		// Lerping from forward toward a side by angle/90 and normalizing gives that angle: 45
		// yields (-0.5, 0, 0.5), which is 45 degrees left of forward. The up vector divides by 120
		// instead, so 45 gives about 31 degrees up, while down gives 45.
		leftVector = Vector3.Lerp(Vector3.forward, Vector3.left, avoidAngleSide / 90.0f);
		rightVector = Vector3.Lerp(Vector3.forward, Vector3.right, avoidAngleSide / 90.0f);
		
		upVector = Vector3.Lerp(Vector3.forward, Vector3.up, avoidAngleUpDown / 120.0f);
		downVector = Vector3.Lerp(Vector3.forward, Vector3.down, avoidAngleUpDown / 90.0f);
			
		leftVector.Normalize();
		rightVector.Normalize();
		upVector.Normalize();
		downVector.Normalize();

		// Enemies get fixed avoidance settings; other fish, when no ReefBuilder exists, get a
		// random feed count from 0 to 19, which FeedFish clamps to 10.
		if(enemy != null)
		{
			useAvoidance = true;
			avoidUpDown = false;
			avoidDistance = 3.0f;  
			turnRateNormalDegrees = 90.0f;
			upStepDistance = 0.1f;

			if(enemy.IsSwimming && anim != null && anim["swim"] != null)
			{
				anim.Stop();
				anim.Play("swim");
				anim.CrossFade("swim");
				Debug.Log("Play swimming animation on " + Utils.GameObjectPath(gameObject));
			}
		}
		else if(ReefBuilder.Instance == null)
		{
			FeedFish = UnityEngine.Random.Range(0,20);
		}

		// Other fish, when no LevelSelectUI instance exists, turn on avoidance with a ray length
		// of twice the mesh bounds' extents, capped at 30. With an EnvironmentManager that length
		// is at least 6, vertical scans are enabled, and SceneAlign(3) is applied.
		if(this.GetComponent<ReefInvertBehavior>() == null)
		{
			if(enemy == null && useAvoidance == false && LevelSelectUI.Instance == null)
			{
				SkinnedMeshRenderer smr = GetComponentInChildren<SkinnedMeshRenderer>();
				avoidDistance = 6.0f;
				if(smr)
				{
					avoidDistance = Mathf.Min(30.0f, smr.bounds.extents.magnitude * 2.0f);
				}

				useAvoidance = true;
			} 

			if(enemy == null && useAvoidance == true && EnvironmentManager.Instance != null)
			{
				avoidDistance = Mathf.Max(avoidDistance, 6.0f);
				avoidUpDown = true;
				SceneAlign(3.0f);
			}
		}
	}

	private float avoidSpeedAdjustment = 1.0f;
	/// <summary>
	/// Replaces result with a steering point for this frame, or leaves it unchanged. Unless
	/// fullscan is set it casts one ray per call, chosen by scanState, so a hit can take several
	/// frames to be seen and a steering point lasts only the frame it was found. It returns early
	/// whenever it steers, which leaves avoiding and fullscan set.
	/// </summary>
	private void ComputeAvoidance(ref Vector3 result)
	{
		avoidSpeedAdjustment = 1.0f;
		if(!useAvoidance)
		{
			return;
		}

		if(useTempWalkTo)
		{
			result = tempWalkTo;
			return;
		}
		
		bool didAvoid = avoiding;
		avoiding = true;
		if(!fullscan)
		{
			scanState ++;
			// && binds before ||: without vertical scans the state wraps after 2 (0, 1, 2); with
			// them it wraps after 4 (0 to 4).
			if(scanState >= 3 && avoidUpDown == false || scanState > 4)
			{
				scanState = 0;
			}
		}
		RaycastHit hit = default(RaycastHit);
		RaycastHit hit2 = default(RaycastHit);
		RaycastHit hit3 = default(RaycastHit);
		RaycastHit hit4;
		RaycastHit hit5;

		bool hitFwd = false;
		if(fullscan || scanState == 0)
		{
			hitFwd = Physics.Raycast(currentPos, currentSwimDir, out hit, avoidDistance);
		}

		bool hitLeft = false;
		if(fullscan || scanState == 1)
		{
			Vector3 dirLeft = gameObject.transform.TransformDirection(leftVector);
			hitLeft = Physics.Raycast(currentPos, dirLeft, out hit2, avoidDistance);
		}

		bool hitRight = false;
		if(fullscan || scanState == 2)
		{
			Vector3 dirRight = gameObject.transform.TransformDirection(rightVector);
			hitRight = Physics.Raycast(currentPos, dirRight, out hit3, avoidDistance);
		}
		
		bool hitUp = false;
		if(avoidUpDown)
		{
			if(fullscan || scanState == 3)
			{
				Vector3 dirUp = gameObject.transform.TransformDirection(upVector);
				hitUp  = Physics.Raycast(currentPos, dirUp, out hit4, avoidDistance  / 2.0f);
			}
		}
		bool hitDown = false;
		if(avoidUpDown && !walkOnGround)
		{
			if(fullscan || scanState == 4)
			{
				Vector3 dirDown = gameObject.transform.TransformDirection(downVector);
				hitDown = Physics.Raycast(currentPos, dirDown, out hit5, avoidDistance / 2.0f);
			}
		}
		
		// Far off the path (more than three times targetDistance) or during a temporary side step,
		// forward and side hits are ignored, so the fish keeps heading for its target.
		if(distanceFromPath > targetDistance * 3.0f || isOnStep == false)
		{
			hitFwd = false;
			hitLeft = false;
			hitRight = false;
		}

		// For enemies, a hit on anything that is not another fish steers to the midpoint between
		// the nearest path point and swimTo, which keeps the enemy near its path.
		if(enemy != null)
		{
			if(hitFwd || hitLeft || hitRight)
			{
				if((hitFwd && hit.collider.gameObject.GetComponent<FishBehavior>() == null) || 
				   (hitLeft && hit2.collider.gameObject.GetComponent<FishBehavior>() == null) || 
				   (hitRight && hit3.collider.gameObject.GetComponent<FishBehavior>() == null))
				{
					float distance = array.FindNearestPointDistance(this.gameObject.transform.position);
					float t = array.GetTFromDistance(distance);
					result = Vector3.Lerp(array.GetValue(t), swimTo, 0.5f);
					return;
				}
			}
		}
		
		// scanState is incremented at the start of the next call, so these values make the next
		// scan repeat the blocked direction: 0 leads to the left ray, 1 to the right ray, and 3 to
		// the down ray or, without vertical scans, wraps to the forward ray. A forward hit also
		// cuts the swim speed to 80 percent.
		if(hitLeft)
		{
			scanState = 0;
		}
		if(hitRight)
		{
			scanState = 1;
		}
		if(hitFwd)
		{
			scanState = 3;
			avoidSpeedAdjustment = 0.8f;
		}
		if(hitDown)
		{
			scanState = 3;
			// Climbing away from a downward hit happens only below sceneDepth - 5 or when there is
			// no EnvironmentManager, matching the depth cap used in DoSwimTo.
			if(EnvironmentManager.Instance == null || currentPos.y < EnvironmentManager.Instance.sceneDepth -5.0f)
			{
				result = currentPos + gameObject.transform.TransformDirection(upVector) * avoidDistance;
				return;
			}
		}
		if(hitUp)
		{
			result = currentPos + gameObject.transform.TransformDirection(downVector) * avoidDistance;
			return;
		}
		// With only side hits the fish veers to the open side, or keeps straight when both sides
		// are blocked.
		if((hitLeft || hitRight) && !hitFwd)
		{
			if(!hitLeft)
			{
				result = currentPos + gameObject.transform.TransformDirection(leftVector) * avoidDistance;
			}
			else if(!hitRight)
			{
				result = currentPos + gameObject.transform.TransformDirection(rightVector) * avoidDistance;
			}
			else
			{
				result = currentPos + currentSwimDir * avoidDistance;
			}
			return;
		}
		// A forward hit turns the fish left when left is open, else right; with all three blocked,
		// no steering point is chosen here.
		if(hitFwd)
		{
			if(favorLeft && !hitLeft)
			{
				result = currentPos + gameObject.transform.TransformDirection(leftVector) * avoidDistance;
				return;
			}
			else if(!hitLeft)
			{
				result = currentPos + gameObject.transform.TransformDirection(leftVector) * avoidDistance;
				return;
			}
			else if(!hitRight)
			{
				result = currentPos + gameObject.transform.TransformDirection(rightVector) * avoidDistance;
				return;
			}
		}
		// Reached only when no avoidance steering was chosen; after a frame that did steer, the fish
		// re-anchors to the nearest path point plus twice targetDistance so it does not double back.
		if(didAvoid && array != null)
		{
			if(!array.IsNormalized)
			{
				array.NormalizeDistance();

				if(enemy != null && enemy.IsSwimming == false)
				{
					array.SnapToGround(1.0f, 0.4f, 2048);
				}
			}

			distance = array.FindNearestPointDistance(this.gameObject.transform.position, 4.0f) + targetDistance * 2.0f;
			headStart = 0.0f;  
		}

		// Non-enemies flip favorLeft on each pass that does not steer; enemies set it and keep it
		// true.
		favorLeft = favorLeft ? (enemy != null) : true;
		avoiding = false;
		fullscan = false;
	}

	/// <summary>
	/// Turns the fish along the first unit of array; it is skipped while restoring so a saved
	/// rotation survives. Requires array to be non-null.
	/// </summary>
	void SnapPathRotation()
	{
		if(restoreFromSave )
			return;

		float t = array.GetTFromDistance(1.0f);
		Vector3 normal = array.GetValue(t) - array.GetValue(0.0f);
		normal.Normalize();
		this.gameObject.transform.rotation = Quaternion.LookRotation(normal);
	}

	/// <summary>
	/// Switches to the last leg in PathStateList and resumes at the point on it nearest the fish,
	/// with no head start; an enemy is told about the new path.
	/// </summary>
	public void ReturnHome()
	{
		// return back to our last point
		pathStateIndex = PathStateList.Length - 1;
		PathFinding.PathState p = path.GetPathState( PathStateList[ pathStateIndex ]);
		if(enemy != null)
		{
			enemy.NotifyNewPath();
		}
		array =  p.GetSearchResult().GetUniquePath();
		if (!array.IsNormalized)
		{
			array.NormalizeDistance();
		}
		distance = array.FindNearestPointDistance(this.gameObject.transform.position, 3.0f);
		headStart = 0.0f;
	}
	/// <summary>
	/// When true, SwimRate pulses using cyclicRate and cyclicMin and ignores AnimSpeed.
	/// </summary>
	public bool cyclicSwim = false;

	#region Animation
	private Animation anim = null;
	private Animator mechanim = null;
	/// <summary>
	/// Both the "idle" and "Idle" clip names are tried, so either spelling works.
	/// </summary>
	public void ManualIdle()
	{
		if(anim != null)
		{
			if(anim["idle"] != null)
			{
				anim.CrossFade("idle");
			}
			if(anim["Idle"] != null)
			{
				anim.CrossFade("Idle");
			}
		}
	}
	public void ManualPrepareToWalk()
	{
		if(anim != null)
		{
			if(anim["walk"] != null)
			{
				anim.CrossFade("walk");
			}	
		}
	}
	#endregion
	#region Move Code 

	/// <summary>
	/// Moves toward swimTo at SwimRate through Utils.AnimateToPoint; once that returns false the
	/// fish drops to Rest and plays idle, and the returned position is applied in either case.
	/// </summary>
	private void DoRestAtPoint()
	{
		Vector3 outcome;
		if(!Utils.AnimateToPoint(transform.position, swimTo, SwimRate, out outcome))
		{
			state = State.Rest;
			ManualIdle();
		}

		transform.position = outcome;
	}

	/// <summary>
	/// Shared mover for direct swimming, redirection, random lists and path walking. It turns
	/// toward the target, which avoidance may have adjusted, then moves along currentSwimDir. That
	/// is the forward vector read at the start of Update, so a turn made this frame only affects
	/// motion from the next frame on.
	/// </summary>
	private void DoSwimTo()
	{
		Vector3 swimToAvoid = swimTo;
		if(useAvoidance)
		{
			ComputeAvoidance(ref swimToAvoid);
		}
	
		Vector3 displacement = swimToAvoid - currentPos;
		// Arrival is measured to swimTo itself, not to the steered point.
		float toLength = (swimTo - currentPos).magnitude;

		if(state == State.WalkPathRedirection && displacement.magnitude < 1.0f)
		{
			state = State.WalkPath;
		}

		Vector3 normalized = Vector3.Normalize(displacement);
		
		float turnAmount = Vector3.Angle( currentSwimDir, normalized);
		
		if(turnAmount > 5.0f)
		{
			// The fraction caps each turn step: with turnAmount 90 and TurnRate 45, nlerp is 0.5
			// before scaling by deltaTime and AnimSpeed, so at 60 frames per second each frame
			// covers about 0.8 percent of the way to the target rotation.
			float toTurn = Mathf.Min(turnAmount, TurnRate);
			float nlerp = 0.0f;
			if(turnAmount < -0.0001f || turnAmount > 0.0001f)
			{
				nlerp = toTurn / turnAmount;
			}
			if(toTurn < 3.0f)
			{
				animState = AnimState.Swim;
			}
			nlerp *= Time.deltaTime * AnimSpeed;

			// Within 1 unit of the steered target no turn is applied.
			if(displacement.sqrMagnitude < 1.0f)
				normalized = gameObject.transform.forward;
			else
				gameObject.transform.rotation = Quaternion.Slerp(this.gameObject.transform.rotation, Quaternion.LookRotation(normalized), nlerp);
		}
		
		if(animState == AnimState.FinalTurn)
		{
			float turnAmount2 = Vector3.Angle( currentSwimDir, normalized);
			float nlerp = (turnAmount2 / TurnRate);
			this.gameObject.transform.rotation = Quaternion.Slerp(this.gameObject.transform.rotation, swimAngle, nlerp * Time.deltaTime );
		}
		
		// avoidSpeedAdjustment is 0.8 after a forward hit and 1 otherwise.
		float swimDistance = Time.deltaTime * SwimRate * avoidSpeedAdjustment;
		Vector3 swimDisplacement =  currentSwimDir * swimDistance;
		
		//Arrived at destination!
		if(array == null && toLength <= 2.0f)
		{
			SnapToGround(ref swimTo);
			if(swimToList == null || swimToList.Length < 2)
			{
				if(state != State.Flock)
				{
					state = State.RestAtPoint;
				}
			}
			else
			{
				int prevIndex = swimToIndex;
				
				//need to set our position here because we might be early
				gameObject.transform.position = swimTo;
				
				swimToIndex ++;
				if(swimToIndex >= swimToList.Length)
				{
					swimToIndex = 0;
				}
				
				int index = swimToIndex;
				// In SwimToRandomList the next point is random and is drawn again while it equals
				// the previous index, but only when the list has more than two points; otherwise
				// the next index is used, wrapping to 0.
				if(state == State.SwimToRandomList)
				{
					do
					{
						index = UnityEngine.Random.Range(0, swimToList.Length);
						randomSwimTime = Time.timeSinceLevelLoad;
					}while( swimToList.Length > 2 && index == prevIndex ); // dont try to get to the same spot twice
					
				}
				swimTo = swimToList[index];
			}
		}
		else
		{
			// Within 2 units of the steered target, the next approach starts again with
			// InitialTurn.
			if(displacement.sqrMagnitude <= 4.0f)
			{
				animState = AnimState.InitialTurn;
			}
			if(anim != null)
			{
				if(enemy != null || egg != null)
				{
					foreach( AnimationState animationState in anim)
					{	
						animationState.speed = GameState.Instance.GameSpeed;
					}
				}  
			}
			currentPos += swimDisplacement;
			
			// Example with sceneDepth 0: above -7 the fish drifts up at 1 unit per second, and y
			// is clamped between -100 and -5.
			if(EnvironmentManager.Instance != null)
			{
				if(currentPos.y > EnvironmentManager.Instance.sceneDepth - 7.0f)
				{
					currentPos.y += Time.deltaTime;
				}
				currentPos.y = Mathf.Clamp(currentPos.y, -100.0f, EnvironmentManager.Instance.sceneDepth - 5.0f);
			}

			if(snapToGround)
			{
				SnapToGround(ref currentPos);
			}

			// Raycasts straight down from currentPos and keeps the nearest hit on the shell
			// collision layer. If that hit is farther than 1.5 the fish sinks at 1 unit per
			// second; otherwise it is placed 1 unit above the hit. For example, at nearest 0.5, y
			// becomes currentPos.y + 1 - 0.5, a rise of 0.5.
			if(walkOnGround)
			{
				float nearest = float.MaxValue;
				bool found = false;
				Vector3 normal = transform.up;	
				Vector3 cPos = currentPos;
				cPos.y += 1.0f;
				RaycastHit[] hits = Physics.RaycastAll(currentPos, -Vector3.up);
				if(hits != null && hits.Length > 0)
				{

					foreach(RaycastHit hit in hits)
					{
						if(hit.collider.gameObject.layer != Layers.ShellCollisionLayer )
							continue;
						

						normal = hit.normal;
						nearest = Mathf.Min(hit.distance, nearest);
						found = true;
					}

					if(found)
					{
						if(nearest > 1.5f)
						{
							currentPos.y -= Time.deltaTime;
						}
						else
						{
							currentPos.y = cPos.y - nearest;
						}
					}
				}

			   
			}

			// Marks the reef object as changed whenever the fish moves.
			if(rbo != null)
			{
				rbo.IsDirty = true;
			}
			
			gameObject.transform.position = currentPos;
			
		}
	}

	/// <summary>
	/// Acts only when snapToGround is on, passing a gap of 0.5 (1.5 for eggs) to
	/// MapNavigation.SetMinimumHeight; the parameter hides the currentPos field, so any vector,
	/// such as swimTo, can be passed.
	/// </summary>
	void SnapToGround(ref Vector3 currentPos)
	{
		if(snapToGround)
		{
			float gap = 0.5f;
			if(egg != null)
			{
				gap = 1.5f;
			}
			MapNavigation.SetMinimumHeight(ref currentPos, gap);
		}
	}

	/// <summary>
	/// Turns toward the target only while farther than flockRadius or while avoidance changed it,
	/// then moves forward at currentSwimRate, the rate captured in Start. The move direction keeps
	/// the fish's heading but takes its local vertical part from the target direction, so it climbs
	/// or dives even with no turn. Unlike DoSwimTo, the turn is not scaled by AnimSpeed, and
	/// flocking never ends on arrival.
	/// </summary>
	void DoFlock()
	{
		Vector3 swimToAvoid = swimTo;
		if(useAvoidance)
		{
			ComputeAvoidance(ref swimToAvoid);
		}
		
		Vector3 displacement = swimToAvoid - currentPos;
		Vector3 normalized = Vector3.Normalize(displacement);
		
		if(displacement.magnitude > flockRadius || swimToAvoid != swimTo)
		{
			float turnAmount = Vector3.Angle( currentSwimDir, normalized);

			float toTurn = Mathf.Min(turnAmount, TurnRate);
			float nlerp = 0.0f;
			if(turnAmount < -0.0001f || turnAmount > 0.0001f)
			{
				nlerp = toTurn / turnAmount;
			}
			if(toTurn < 3.0f)
			{
				animState = AnimState.Swim;
			}
			nlerp *= Time.deltaTime;

			if(displacement.sqrMagnitude < 1.0f)
				normalized = gameObject.transform.forward;

			gameObject.transform.rotation = Quaternion.Slerp(this.gameObject.transform.rotation, Quaternion.LookRotation(normalized), nlerp);
		}
		
		
		
		currentSwimDir = Vector3.forward;
		currentSwimDir.y = normalized.y;
		currentSwimDir.Normalize();
		currentSwimDir = gameObject.transform.TransformDirection(currentSwimDir);
		currentPos += currentSwimDir * Time.deltaTime * currentSwimRate;

		if(EnvironmentManager.Instance != null)
		{
			currentPos.y = Mathf.Clamp(currentPos.y, -100.0f, EnvironmentManager.Instance.sceneDepth - 5.0f);
		}
		
		SnapToGround(ref currentPos);
		gameObject.transform.position = currentPos;
	}

	/// <summary>
	/// Last array segment index seen; it starts at int.MaxValue so the first frame on a path checks
	/// its waypoint metadata.
	/// </summary>
	private int lastArrayIndex = int.MaxValue;

	/// <summary>
	/// Remaining length on the current array plus the full length of every leg not yet fetched,
	/// from pathStateIndex on; the value is also stored in distanceToEndOfPath. Requires array to
	/// be non-null.
	/// </summary>
	public float DistanceToEnd
	{
		get
		{
			float dist = array.Distance - distance;

			if( path != null && PathStateList != null)
			{
				for( int i = pathStateIndex; i < PathStateList.Length; i++)
				{
					PathFinding.PathState p = path.GetPathState( PathStateList[ i ]);
					dist += p.Distance;
				}
			}
			distanceToEndOfPath = dist;
			return dist;
		}
	}
	private void DoWalkPath()
	{
		float swimDistance = Time.deltaTime * SwimRate;
		// With PathStateList, the leg at pathStateIndex is fetched and the index advanced. Without
		// it, the whole graph is searched from node 0 to the last node; with no path at all,
		// swimToList becomes the array. targetDistance starts at the current headStart.
		if(array == null)
		{
			if(path != null)
			{
				PathFinding.SearchResult result = path.CreateSearchResult();
				
				if(PathStateList != null)
				{
					Utils.Assert(pathStateIndex < PathStateList.Length, "Index " + pathStateIndex + " was out of range: " + PathStateList.Length);
					PathFinding.PathState p = path.GetPathState( PathStateList[ pathStateIndex ]);
					pathStateIndex ++;

					if(enemy != null)
					{
						enemy.NotifyNewPath();
					}
					result = p.GetSearchResult();
					Utils.Assert(result.IsValidSearch, "The search result of the path was invalid for state index " + pathStateIndex);
				}
				else
				{
					path.SearchPath( 0, path.nodeList.Length - 1,  ref result, null );
					Utils.Assert(result.IsValidSearch, "The search result of the path was invalid looking for 0 to " + path.nodeList.Length );
				}
				if(result.IsValidSearch)
				{
					array = result.GetPath();
					distance = 0.0f;
					targetDistance = headStart;
					arrayDistance = array.Distance;
				}
			}
			else if(swimToList != null && swimToList.Length > 0)
			{
				array = new InterpVector3Array(swimToList);
				distance = 0.0f;
				targetDistance = headStart;
				arrayDistance = array.Distance;
			}
	
			SnapPathRotation();
		}
		
		if(array != null)
		{

			distance += swimDistance;

			float actualHeadStart =headStart;
			// During a temporary side step the head start is quartered, which keeps the target
			// closer.
			if(isOnStep == false)
			{
				actualHeadStart *= 0.25f;
			}
			float t = array.GetTFromDistance(distance + actualHeadStart);
			if(distance + actualHeadStart > array.Distance)
			{
				// When looping, headStart becomes targetDistance and distance its negative, so
				// their sum is 0 and the target starts again at the array's start; for example,
				// targetDistance 10 gives distance -10 and headStart 10.
				if(state == State.WalkPathLoop)
				{
					headStart = targetDistance;
					distance = -headStart;
				}
				else if(path != null)
				{
					PathFinding.SearchResult result = path.CreateSearchResult();
					if(PathStateList != null)
					{
						// When every leg is used, enemies are told the path ended and eggs stop
						// floating; the array is replaced only if result is a valid search.
						if(pathStateIndex >= PathStateList.Length)
						{
							if(enemy != null)
							{
								enemy.NotifyEndOfPath();
							}
							if(egg != null)
							{
								egg.StopFloating();
							}
						}
						else
						{
							PathFinding.PathState p = path.GetPathState( PathStateList[ pathStateIndex ]);
							pathStateIndex ++;

							if(enemy != null)
							{
								enemy.NotifyNewPath();
							}
							result = p.GetSearchResult();
						}
					}
					else if(egg != null)
					{
						egg.StopFloating();
					}
					
					if(result.IsValidSearch)
					{
						array = result.GetPath();
						distance = 0.0f;
						headStart = targetDistance;
                  
						arrayDistance = array.Distance;
					}
				}
				// Read again after any switch; a new leg restarts at distance 0 with headStart
				// equal to targetDistance.
				t = array.GetTFromDistance(distance + headStart);
			}
			swimTo = array.GetValue(t);


			if(useAvoidance && enemy != null)
			{
				Vector3 d = swimTo - currentPos;
				distanceFromPath = d.magnitude;
			}
			if( snapRotation )
			{
				Vector3 d = swimTo - currentPos;
				d.Normalize();
				if( d.magnitude > 0.0f )
				{
					gameObject.transform.rotation = Quaternion.LookRotation(d);
				}

			}
			
			// Moves the target sideways by sideStepDistance along the horizontal perpendicular to
			// the fish-to-target line; a negative value moves it to the other side.
			if(sideStepDistance > 0.0001f || sideStepDistance < -0.0001f)
			{
				Vector3 side = currentPos - swimTo;
				side.Normalize();
				side = Vector3.Cross(side, Vector3.up) * sideStepDistance;
				
				swimTo = swimTo + side;
			}
			
			// When the array segment changes, its metadata maps the segment to a path node, and a
			// non-zero Waypoint on that node is reported to an enemy; errors in this lookup are
			// logged, not thrown.
			int ii = array.CurrentIndex;
			if(ii != lastArrayIndex)
			{
				if(array.MetaData != null)
				{
					try
					{
						int nExtraIndex = ((int[]) array.MetaData)[ii];
						if(path.nodeList[ nExtraIndex ].Waypoint != 0 && enemy != null)
						{
							enemy.NotifyWayPointReached( path.nodeList[ nExtraIndex ].Waypoint );
						}
					}
					catch(Exception e)
					{
						Debug.LogError(gameObject.name + " threw an exception. Index: " + ii 
						               + "msg: " + e.Message );
						if(array.MetaData != null)
						{
							Debug.Log("Meta data is not null. Length is " + ((int[]) array.MetaData).Length);
						}
					}
				}
				lastArrayIndex = array.CurrentIndex;
			}
			
			// Keeps the target about targetDistance ahead: if it is nearer than that or behind the
			// fish, headStart grows by 0.1 per frame, otherwise it shrinks by 0.1; eggs clamp it
			// to between -2 and 2.
			Vector3 displacement = swimTo - currentPos;
			swimDistance = displacement.magnitude;
			displacement.Normalize();
			if(swimDistance < targetDistance || Vector3.Dot(displacement, currentSwimDir) < 0.0f)
			{
				headStart += 0.1f;
			}
			else
			{
				headStart -= 0.1f;
			}

			if(egg != null)
			{
				headStart = Mathf.Clamp(headStart, -2.0f, 2.0f);
			}

		}
		// Raises the target by upStepDistance every frame, even when no array exists.
		swimTo.y += upStepDistance;
		DoSwimTo();
	}

	private float currentSwimRate;
	private float currentTurnT;
	
	/// <summary>
	/// Enemies and eggs follow GameState's game speed; other fish use 1.
	/// </summary>
	private float AnimSpeed
	{
		get
		{
			if(enemy != null || egg != null)
			{
				return GameState.Instance.GameSpeed;
			}
			return 1.0f;
		}
	}
	
	/// <summary>
	/// Cyclic example: with cyclicRate 1 and cyclicMin 0.9, |cos(pi*t)| repeats every second, so
	/// the rate moves between 0.9 and 1.0 times swimRateNormal.
	/// </summary>
	private float SwimRate
	{
		get
		{
			if(emotion == Emotion.Fear)
				return swimRateFast * AnimSpeed;

			if(cyclicSwim)
			{
				return swimRateNormal * Mathf.Max( cyclicMin, Mathf.Abs( Mathf.Cos( Mathf.PI * Time.timeSinceLevelLoad * cyclicRate ) ) );
			}

			return swimRateNormal * AnimSpeed;
		}
	}

	/// <summary>
	/// The fast rate applies when the fish is afraid, anxious, or steering to avoid something.
	/// </summary>
	private float TurnRate
	{
		get
		{
			if(emotion == Emotion.Fear || emotion == Emotion.Anxious || avoiding)
				return turnRateFastDegrees * AnimSpeed;
			return turnRateNormalDegrees * AnimSpeed;
		}
	}

	/// <summary>
	/// Maps the emit position to a side offset of 0.7 or 1.25, negative for the left positions, and
	/// records it as the value RestoreSideStep returns to; any other position keeps the current
	/// offset.
	/// </summary>
	public void SetEnemyPosition( EnemyEmission.EmitPosition position )
	{
		switch(position)
		{
		case EnemyEmission.EmitPosition.Left:
			sideStepDistance = -0.7f;
			break;
		case EnemyEmission.EmitPosition.Right:
			sideStepDistance = 0.7f;
			break;
		case EnemyEmission.EmitPosition.FarLeft:
			sideStepDistance = -1.25f;
			break;
		case EnemyEmission.EmitPosition.FarRight:
			sideStepDistance = 1.25f;
			break;
		};

		savedSideStep = sideStepDistance;
		isOnStep = true;
	}

	public void RestoreSideStep()
	{
		sideStepDistance = savedSideStep;
		isOnStep = true;
	}

	public void AbortTempTarget()
	{
		useTempWalkTo = false;
	}

	/// <summary>
	/// Applies a temporary side offset and schedules RestoreSideStep through LevelState after time;
	/// isOnStep is false while this offset differs from the saved one.
	/// </summary>
	public void SetTempEnemyPosition( float distance, float time )
	{
		sideStepDistance = distance;
		LevelState.Instance.AddEvent(time, RestoreSideStep );
		isOnStep = Mathf.Approximately(sideStepDistance, savedSideStep);
	}

	public Vector3 SwimDestination{get{ return swimTo;}}
	
	Vector3 currentSwimDir = new Vector3();
	Vector3 currentPos = new Vector3();

	/// <summary>
	/// Eggs ignore feeding. The count is clamped to 0..10 and scales the fish linearly from
	/// baseScale up to 1.8 times it, so a count of 5 gives 1.4 times. The reef object is saved on
	/// every set when a ReefBuilder exists.
	/// </summary>
	public int FeedFish
	{
		get
		{
			return FeedCount;
		}
		set
		{
			if(egg != null)
				return;
			FeedCount = Mathf.Clamp(value, 0, 10);
			float scale = FeedCount / 10.0f;
			if(ReefBuilder.Instance != null)
			{
				ReefBuilder.Instance.SaveReefObject( gameObject );
			}
			transform.localScale = Vector3.Lerp(baseScale, baseScale * 1.8f, scale);
		}

	}
	public bool CanFeedFish
	{
		get
		{
			return FeedCount < 10;
		}
	}
	private int FeedCount = 0;
	
	/// <summary>
	/// A non-empty name also creates a fish tracker; when a ReefBuilder exists, the reef object is
	/// saved for any value.
	/// </summary>
	public string FishName
	{
		get
		{
			return fishName;
		}
		set
		{
			fishName = value;
			if(ReefBuilder.Instance != null)
			{
				if(string.IsNullOrEmpty(value) == false)
				{
					ReefBuilder.Instance.CreateFishTrackerForFish(this);
				}
				ReefBuilder.Instance.SaveReefObject( gameObject );
			}
		}
	}

	void Update()
	{
		// Cached first; every handler below reads these and writes the transform back.
		currentPos = gameObject.transform.position;
		currentSwimDir = gameObject.transform.forward;

		// Enemies take their speed from Enemy.Speed each frame, divided by 1.8 while swimming with
		// a legacy Animation, and restart the swim clip unless swim or die is playing.
		if(enemy != null)
		{
			swimRateNormal = enemy.Speed;
			if(shadowPlane != null)
			{
				shadowPlane.SetActive(enemy.IsSwimming);
			}

			if(anim != null && enemy.IsSwimming )
			{
				swimRateNormal = enemy.Speed / 1.8f;
				if(anim.IsPlaying("swim") == false 
				   && anim.IsPlaying("die") == false)
				{
					anim.CrossFade("swim");
				}
			}
		}
		
		if(state == State.WalkPath || state == State.WalkPathLoop)
		{
			DoWalkPath();

			// An egg within 20 but more than 1 unit of its route's end leaves the path and swims
			// straight to the array's final point (t = 1), facing it at once; the SwimTo branch
			// below then runs in the same frame.
			if(egg != null && array != null)
			{
				float d = DistanceToEnd;
				if(d < 20.0f && d > 1.0f)
				{
					swimTo = array.GetValue(1.0f);
					state = State.SwimTo;
					base.transform.forward = Vector3.Normalize(swimTo - currentPos);
				}
			}
		}
		
		if(state == State.SwimTo || state == State.WalkPathRedirection || state == State.SwimToRandomList)
		{
			// Eggs stop floating within 3 units of the target.
			if(egg != null)
			{
				if((swimTo - currentPos).magnitude < 3.0f)
				{
					egg.StopFloating();
				}
			}
			
			// Random-list fish also pick a new point every 30 seconds, even if they have not
			// arrived.
			if(state == State.SwimToRandomList && swimToList != null)
			{
				if(Time.timeSinceLevelLoad > randomSwimTime + 30.0f)
				{
					swimTo = swimToList[UnityEngine.Random.Range(0, swimToList.Length)];
					randomSwimTime = Time.timeSinceLevelLoad;
				}
			}
			DoSwimTo();
		}
		
		if(state == State.RestAtPoint)
		{
			DoRestAtPoint();
		}
		
		if(state == State.Flock)
		{
			DoFlock();
		}
		
		// Hover moves nothing; it only passes the position and nearestToGround to
		// MapNavigation.SetMinimumHeight.
		if(state == State.Hover)
		{
			MapNavigation.SetMinimumHeight(ref currentPos, nearestToGround );
			transform.position = currentPos;
		}
	}

	private float randomSwimTime = 0.0f;
	/// <summary>
	/// Used by Hover and SceneAlign; SceneAlign only ever raises it.
	/// </summary>
	public float nearestToGround = 0.0f;

	public float cyclicRate = 1.0f;
	public float cyclicMin = 0.9f;

	public float animationSpeedScale = 1.0f;
	public GameObject shadowPlane;
	#endregion

	string fishName = string.Empty;
}
