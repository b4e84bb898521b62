/*
 * Runs a timed quake that steers enemy paths around one control point. About three seconds after
 * load, once GameTime passes activeTime, Update calls Activate. Activate notifies, plays audio,
 * schedules DoAnimation through LevelState.AddEvent with 2, and deactivates the object.
 * DoAnimation triggers the animator, raises the point's weight in every path state and has each
 * enemy's FishBehavior recalculate its path; Restore undoes the weight and re-paths again.
 */
using UnityEngine;

public class EarthQuake : MonoBehaviour {
	public Animator quakeAnimator;
	public float activeTime = 10;
	public ParticleSystem particles;
	public PathFinding path;
	public AudioClip earthQuakeAudio;
	public int controlPoint;	
	public bool test = false;
	
	public void Restore()
	{
		// Restore does nothing while GameTime is still below activeTime.
		if(LevelState.Instance.GameTime < activeTime)
			return;
		quakeAnimator.SetTrigger("done");
		if(particles != null)
			particles.Play();
		if(path == null)
			return;
		for(int i = 0; i < path.states.Length; i++) 
		{
			// Adding 1000 to this control point's weight steers searches around it; the amount
			// added in DoAnimation is taken off again here.
			path.states[i].SearchWeights[controlPoint] -= 1000;
			path.states[i].Reset();
			path.states[i].GetSearchResult();
		}
		EnemyController.Instance.EnumerateEnemies
		( 
			delegate(Enemy e) 
			{
				FishBehavior fb = e.gameObject.GetComponent<FishBehavior>();
				if(fb == null)
					return true;
				fb.RecalculateCurrentPath(0, false);
				return true;
			}
		);
		gameObject.SetActive( false );
	}
	
	private void DoAnimation()
	{
		quakeAnimator.SetTrigger("Quake");
		
		if(particles != null)
			particles.Play();
		if(path == null)
			return;
		for(int i = 0; i < path.states.Length; i++) 
		{
			path.states[i].SearchWeights[controlPoint] += 1000;
			// Each state is reset and asked for its search result again after the weight change.
			path.states[i].Reset();
			path.states[i].GetSearchResult();
		}
		EnemyController.Instance.EnumerateEnemies
		( 
			delegate(Enemy e) 
			{
				FishBehavior fb = e.gameObject.GetComponent<FishBehavior>();
				if(fb == null)
					return true;
				fb.RecalculateCurrentPath(0, false);
				return true;
			}
		);
	}
	
	public void Activate()
	{
        NotificationManager.Instance.AddNotification("eruption", "eruption", MaterialManagement.Instance.FindMaterial("achievements/achisland4award"));
		AudioManager.Instance.PlaySoundEffect(earthQuakeAudio, 1, AudioManager.AudioPriority.High);
		LevelState.Instance.AddEvent(2, DoAnimation);
		gameObject.SetActive( false );
	}
	
	private static EnemyController.EnemyEnumerator es = null;
	private static EnemyController.EnemyEnumerator et = null;
	
	// Update is called once per frame
	void Update () 
	{
		// Nothing happens in the first three seconds after the level loads, even when test is set.
		if(Time.timeSinceLevelLoad < 3)
			return;
		
		if(LevelState.Instance.GameTime > activeTime)
		{
			Activate();
			return;
		}
		else if(test)
			Activate();
		
		test = false;
	}
}
