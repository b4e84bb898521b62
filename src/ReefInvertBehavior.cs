using UnityEngine;

/// <summary>
/// Walks a crab, shrimp or lobster on the home reef to a hideout and keeps it there. Hideouts are
/// the marker objects inside reef items: the marker flagged IsEntryPoint is the way in, another
/// marker under the same parent is the spot inside. Crabs look for a CrabHideout, lobsters for a
/// LobsterHideout, each falling back to its hangout kind when the reef has no such hideout; shrimp,
/// which have no marker of their own, stay out at the hangouts (CrabHangout, LobsterHangout).
/// While the creature walks, its FishBehavior is held at rest and only plays the walk and idle
/// animations.
/// </summary>
public class ReefInvertBehavior : MonoBehaviour
{
    public enum Hideout
    {
        Shrimp,
        Lobster,
        Crab
    }

    public enum WalkState
    {
        WalkToEntry,
        WalkInside,
        Hiding,
        Idle
    }

    public Hideout PreferredHideout = Hideout.Crab;
    public WalkState currentState = WalkState.Idle;
    public float walkSpeed = 1.5f;
    public float turnRate = 5.0f;

    private Transform entryPoint;
    private Transform insidePoint;
    private bool hideoutChosen;
    private bool placeInside;
    private float nextSearch;

    /// <summary>
    /// After the reef is loaded: the creature goes straight into its hideout, found once the reef
    /// items carrying it are in the scene.
    /// </summary>
    public void FinishReload()
    {
        Restart(true);
    }

    /// <summary>
    /// After the player drops the creature: it walks from where it was dropped to the nearest
    /// hideout.
    /// </summary>
    public void FinishDrop()
    {
        Restart(false);
    }

    void Restart(bool place)
    {
        entryPoint = null;
        insidePoint = null;
        hideoutChosen = false;
        placeInside = place;
        nextSearch = 0;
        currentState = WalkState.WalkToEntry;
    }

    void Update()
    {
        // The reef builder moves it while it is being dragged.
        if (ReefBuilder.Instance != null && ReefBuilder.Instance.CurrentDragObject == gameObject)
        {
            return;
        }

        if (currentState == WalkState.WalkToEntry)
        {
            if (!hideoutChosen)
            {
                // Reef items load one per frame and may be placed later, so the search is retried
                // once a second until a hideout turns up.
                if (Time.time < nextSearch)
                {
                    return;
                }
                nextSearch = Time.time + 1.0f;
                if (!FindHideout())
                {
                    return;
                }
                hideoutChosen = true;
                if (placeInside)
                {
                    transform.position = insidePoint != null ? insidePoint.position : entryPoint.position;
                    Arrive();
                    return;
                }
                FishBehavior fish = GetComponent<FishBehavior>();
                if (fish != null)
                {
                    fish.state = FishBehavior.State.Rest;
                    fish.ManualPrepareToWalk();
                }
            }
            if (entryPoint == null || WalkTo(entryPoint.position))
            {
                currentState = WalkState.WalkInside;
            }
        }
        else if (currentState == WalkState.WalkInside)
        {
            if (insidePoint == null || WalkTo(insidePoint.position))
            {
                Arrive();
            }
        }
    }

    void Arrive()
    {
        currentState = WalkState.Hiding;
        FishBehavior fish = GetComponent<FishBehavior>();
        if (fish != null)
        {
            fish.state = FishBehavior.State.Rest;
            fish.ManualIdle();
        }
    }

    /// <summary>
    /// Steps towards the point at walkSpeed, turning to face along the ground; true on arrival.
    /// </summary>
    bool WalkTo(Vector3 point)
    {
        Vector3 offset = point - transform.position;
        float step = walkSpeed * Time.deltaTime;
        if (offset.magnitude <= step)
        {
            transform.position = point;
            return true;
        }
        Vector3 heading = new Vector3(offset.x, 0, offset.z);
        if (heading.sqrMagnitude > 0.0001f)
        {
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(heading), Time.deltaTime * turnRate);
        }
        transform.position += offset.normalized * step;
        return false;
    }

    /// <summary>
    /// Picks the nearest entry of the first marker kind present on the reef and the nearest inside
    /// spot under the same parent (or, for kinds without entries, the nearest spot).
    /// </summary>
    bool FindHideout()
    {
        System.Type[] kinds;
        switch (PreferredHideout)
        {
            case Hideout.Crab:
                kinds = new System.Type[] { typeof(CrabHideout), typeof(CrabHangout) };
                break;
            case Hideout.Lobster:
                kinds = new System.Type[] { typeof(LobsterHideout), typeof(LobsterHangout) };
                break;
            default:
                kinds = new System.Type[] { typeof(CrabHangout), typeof(LobsterHangout) };
                break;
        }

        foreach (System.Type kind in kinds)
        {
            Object[] markers = FindObjectsOfType(kind);
            entryPoint = null;
            foreach (Object marker in markers)
            {
                Transform t = ((Component)marker).transform;
                if (IsEntryPoint(marker) && (entryPoint == null || Closer(t, entryPoint)))
                {
                    entryPoint = t;
                }
            }
            insidePoint = null;
            foreach (Object marker in markers)
            {
                Transform t = ((Component)marker).transform;
                if (!IsEntryPoint(marker) && (entryPoint == null || t.parent == entryPoint.parent)
                    && (insidePoint == null || Closer(t, insidePoint)))
                {
                    insidePoint = t;
                }
            }
            if (entryPoint != null || insidePoint != null)
            {
                return true;
            }
        }
        return false;
    }

    bool Closer(Transform a, Transform b)
    {
        return (a.position - transform.position).sqrMagnitude < (b.position - transform.position).sqrMagnitude;
    }

    static bool IsEntryPoint(Object marker)
    {
        if (marker is CrabHideout)
        {
            return ((CrabHideout)marker).IsEntryPoint;
        }
        if (marker is LobsterHideout)
        {
            return ((LobsterHideout)marker).IsEntryPoint;
        }
        if (marker is CrabHangout)
        {
            return ((CrabHangout)marker).IsEntryPoint;
        }
        return false;
    }
}
