/*
 * Controls one egg of an EggPatch as it floats, is picked up or returns. FloatBack turns on the
 * collider and sends the egg along the patch's return path through FishBehavior, which makes
 * CanPickUp true. PickUp then eases the egg's local position toward its parent's origin in Update.
 * StopFloating instead sets returnToPatch, and Update eases the egg back to the position stored by
 * SetPosition and hands it to eggPatch.AddEgg. SetEggPatch must run before FloatBack, and
 * SetPosition before StopFloating.
 */
using System.Collections.Generic;

using UnityEngine;

public class Egg : MonoBehaviour
{
    public bool pendingDestroy = false;

    public EggPatch eggPatch;

    private Vector3 startingPosition;

    private bool floatBack = false;
    private bool pickedUp;
    private bool returnToPatch = false;

    private Stack<Waypoint> waypoints;

    private int pathWaypoint;
    private Vector3 currentPathWaypoint;
    private float startTime;
    private float movementSpeed = 1.0f; // m/s
    private float nextWaypointDistance = 0.1f; // m

    /// <summary>
    /// The egg can be picked up only between FloatBack and StopFloating, and not at all once
    /// pendingDestroy is set.
    /// </summary>
    public bool CanPickUp
    {
        get
        {
            return floatBack && !pendingDestroy;
        }
    }

    /// <summary>
    /// Called when the egg is picked up.
    /// </summary>
    public void PickUp()
    {
        pickedUp = true;
        // Clearing returnToPatch lets a pickup cancel a return that is already in progress.
        returnToPatch = false;
        if (particleSystem)
        {
            particleSystem.Play();
        }
    }

    /// <summary>
    /// Specifies which patch the egg belongs to.
    /// </summary>
    /// <param name="patch"></param>
    public void SetEggPatch(EggPatch patch)
    {
        eggPatch = patch;
    }

    public void FloatBack()
    {
        if (particleSystem)
        {
            particleSystem.Play();
        }
        floatBack = true;
        startTime = Time.time;
        collider.enabled = true;
        // eggPatch must already be set, because its path and returnEggPathState configure how the
        // egg moves.
        GetComponent<FishBehavior>().path = eggPatch.path;
        GetComponent<FishBehavior>().RecalculateCurrentPath(eggPatch.returnEggPathState, true);
        GetComponent<FishBehavior>().snapRotation = true;
        GetComponent<FishBehavior>().upStepDistance = 5.0f;
        // At slack tide the egg is put in the Rest state instead of moving along the path.
        if (GameState.Instance.IsSlackTide)
        {
            GetComponent<FishBehavior>().state = FishBehavior.State.Rest;
        }
    }

    public void StopFloating()
    {
        if (particleSystem)
        {
            particleSystem.Stop();
        }
        floatBack = false;
        returnToPatch = true;
        collider.enabled = false;
        GetComponent<FishBehavior>().state = FishBehavior.State.Rest;
    }

    public void SetPosition()
    {
        startingPosition = transform.position;
    }

    /// <summary>
    /// Callback for scripted objects.  Tells the egg to follow the specified
    /// waypoint.
    /// </summary>
    /// <param name="waypoint"></param>
    public void AddWaypoint(Waypoint waypoint)
    {
        // Duplicates are ignored, so the stack holds each waypoint at most once.
        if (!waypoints.Contains(waypoint))
        {
            waypoints.Push(waypoint);
        }
    }

    void Awake()
    {
        waypoints = new Stack<Waypoint>();
        // The collider starts disabled; only FloatBack turns it on.
        if (collider != null)
        {
            collider.enabled = false;
        }
    }


    void Update()
    {
        //
        // Picked up animation
        //
        if (pickedUp)
        {
            var current = gameObject.transform.localPosition;
            var target = Vector3.zero;
            var progress = Utils.AnimateToPoint(current, target, 16.0f);
            // The animation ends once AnimateToPoint reaches the parent-space origin exactly.
            if (progress == target)
            {
                pickedUp = false;
            }

            gameObject.transform.localPosition = progress;
        }

        //
        // Egg returning to patch
        //
        if (returnToPatch)
        {
            Vector3 pos = Utils.AnimateToPoint(transform.position, startingPosition, 16.0f);
            // The return ends when this frame's step moves the egg less than about 0.32 units (0.1
            // squared). The egg then snaps to startingPosition, and returnToPatch is cleared so
            // AddEgg is called only once.
            if ((pos - transform.position).sqrMagnitude < 0.1f)
            {
                returnToPatch = false;
                eggPatch.AddEgg(gameObject);
                pos = startingPosition;
            }
            transform.position = pos;
        }
    }
}
