using UnityEngine;

/// <summary>
/// Moves its object along the spline through the control points (world space) over a set time,
/// placing it at GetPoint(T) every frame (FishFollowPath, Shell).
/// </summary>
public class BSplineFollowObject : MonoBehaviour
{
    public Vector3[] controlPoints;

    /// <summary>
    /// Seconds taken by a from-to flight.
    /// </summary>
    public float followTime = 1.0f;

    /// <summary>
    /// How high a from-to flight bows upwards at its middle, as a share of its length.
    /// </summary>
    public float arcHeight = 0.25f;

    private Timers.Interval timer;

    /// <summary>
    /// Follows the control points over secs; Reverse runs from the last point to the first and
    /// the looping directions never finish.
    /// </summary>
    public void BeginFollowingSpline(float secs, Timers.TimeDirection direction)
    {
        timer = new Timers.Interval(secs);
        timer.SetTimerDirection(direction);
        timer.StartTimer();
        transform.position = GetPoint(T);
    }

    /// <summary>
    /// Flies from one point to another along an upward bow, over followTime.
    /// </summary>
    public void BeginFollowingSpline(Vector3 from, Vector3 to)
    {
        Vector3 middle = Vector3.Lerp(from, to, 0.5f) + Vector3.up * ((to - from).magnitude * arcHeight);
        controlPoints = new Vector3[] { from, middle, to };
        BeginFollowingSpline(followTime, Timers.TimeDirection.Forward);
    }

    /// <summary>
    /// True when the timed pass is over, or none was started.
    /// </summary>
    public bool IsDoneFollowing
    {
        get { return timer == null || timer.IsDone; }
    }

    /// <summary>
    /// Position on the spline, 0..1.
    /// </summary>
    public float T
    {
        get { return timer == null ? 0 : timer.T; }
    }

    /// <summary>
    /// Point at t (0..1) on the spline; with no control points the object stays where it is.
    /// </summary>
    public Vector3 GetPoint(float t)
    {
        if (controlPoints == null || controlPoints.Length == 0)
        {
            return transform.position;
        }
        return BSplineObject.GetPoint(controlPoints, t);
    }

    void Update()
    {
        if (timer != null)
        {
            transform.position = GetPoint(T);
        }
    }
}
