using UnityEngine;
using System;
using System.Collections;
/// <summary>
/// Controller or the lobster trap in the first mingames. 
/// Attract the crab to it, myhahahahaha
/// </summary>
[RequireComponent(typeof(Rigidbody))]
[AddComponentMenu("SelviRo/In-Game/Misc/LobsterTrap")]
[RequireComponent(typeof(Collider))]
public class LobsterTrap : MonoBehaviour 
{
    /// <summary>
    /// An array of waypoints to redirect the crab to
    /// Last waypoint should have a trigger bool on it
    /// </summary>
    public Waypoint[] waypoints;

    /// <summary>
    /// The hit points to trap before harvesting the crabs
    /// </summary>
    public int hitPointsToTrap = 40;

    /// <summary>
    /// Number of points the trap has so far
    /// </summary>
    private int hitPointsTrapped = 0;

    /// <summary>
    /// Not cleared when the trap is destroyed, but Unity's overloaded bool check treats the
    /// destroyed object as missing, so the scene is searched again.
    /// </summary>
    private static LobsterTrap m_trap;

    /// <summary>
    /// The instance.
    /// </summary>
	public static LobsterTrap Instance
	{
        get
        {
            if (m_trap)
            {
                return m_trap;
            }

            m_trap = (LobsterTrap)UnityEngine.Object.FindObjectOfType(typeof(LobsterTrap));
            if (m_trap)
            {
                return m_trap;
            }
    
            // Unlike other singletons here, no trap is created; callers must handle null.
            return null;
        }
    }

    private bool reelUp;
    private Timers.Interval timer;

    /// <summary>
    /// Drop me
    /// </summary>
    public void Drop()
    {
        // make the trap fall.
        if (rigidbody != null)
        {
            rigidbody.useGravity = true;
            rigidbody.isKinematic = false;
        }

        // set up a running function 
        // to redirect all the crabs.
        StartCoroutine("RedirectCrabs");
    }

    /// <summary>
    /// Trigger callback from the last waypoint, which takes arriving enemies out of play and adds
    /// their base health to the trap total.
    /// </summary>
    private void CountCrab(object data)
    {
        // if its not an emeny, i don't care
        if (data.GetType() != typeof(Enemy))
        {
            return;
        }

        // this is an enemy, count it's health up
        Enemy enemy = (Enemy)data;
        enemy.RemoveFromPlay();
        hitPointsTrapped+=enemy.baseHealth;
        // Parented to the trap so captured enemies rise with it while it reels up.
        enemy.transform.parent = transform;

        // trap the crabs if we have enough
        if (hitPointsTrapped >= hitPointsToTrap)
        {
            // Reached once at least hitPointsToTrap health is held; with the default of 40, two
            // enemies of base health 20 are enough.
            EnemyController.Instance.ResumePaths();
            reelUp = true;
        }
    }

	// Use this for initialization
	void Start () 
    { 
        if (waypoints != null && waypoints.Length >= 1)
        {
            waypoints[waypoints.Length - 1].RegisterTriggerCallback(new TriggerCallback(CountCrab));
        }
    }

    /// <summary>
    /// Lifts the trap 0.8 units every physics step once triggered, then destroys it after 3
    /// seconds.
    /// </summary>
    void FixedUpdate()
    {
        if (reelUp)
        {
            if (timer == null)
            {
                timer = new Timers.Interval(3f);
                timer.StartTimer();
            }

            if (timer.IsDone)
            {
                Destroy(gameObject);
            }

            Vector3 v = transform.position;
            v.y += .8f;
            transform.position = v;
        }
    }

    IEnumerator RedirectCrabs()
    {
        Timers.Interval timer = new Timers.Interval(1f);
        timer.StartTimer();

        // wait 1 second, for no reason
        while (!timer.IsDone)
        {
            yield return 0;
        }

        // then wait for the trap to stop bouncing
        while (!rigidbody.IsSleeping())
        {
            yield return 0;
        }

        // turn off physics
        rigidbody.isKinematic = true;
        // The collider is disabled so incoming crabs do not collide with the settled trap.
        collider.enabled = false;

        // send all the crabs this way!
        if (waypoints != null && waypoints.Length >= 1)
        {
            EnemyController.Instance.RedirectPaths(waypoints);
        }
    }
	
	
}
