/*
 * Benchmarks path queries both in the editor and in play mode. Each Update runs every query
 * loopSize times from this object's position, stores the elapsed milliseconds in public fields and
 * keeps the last results. OnDrawGizmos reads closestNode, searchDistanceT, nearestPointT and
 * nearestPointDist to place its markers, so it shows values from the most recent Update.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PathPerfTest : MonoBehaviour {

    public PathFinding path;
    /// <summary>
    /// Index passed to GetPathState to pick which stored search result is measured and drawn.
    /// </summary>
    public int state;
    public int loopSize = 1000;

    public float pathDistance;
    public float searchDistance;
    public float searchDistanceT;
    public float nearestPointDist;
    public float nearestPointT;

    public float GetValueTime;
    public float GetTFromDistanceTime;
    public float FindClosestNode;
    public float FindNearestPointDistance;
    public float FindNearestPointT;

    private float closestDistance;
    private int closestNode;


    void Update ()
    {
        
        if (path == null)
            return;

        Vector3 point = this.transform.position;

        float realTimeSinceStartup;

        realTimeSinceStartup = Time.realtimeSinceStartup;
        for (int i = 0; i < loopSize; i++)
        {
            closestNode = path.FindClosestNode(point, ref closestDistance);
        }
        // This is the total time for the whole loop in milliseconds, not per call; 1000 calls
        // taking 0.004 s give 4.
        FindClosestNode = (Time.realtimeSinceStartup - realTimeSinceStartup) * 1000f;

        PathFinding.PathState pathState = path.GetPathState(state);
        PathFinding.SearchResult searchResult = pathState.GetSearchResult();
        InterpVector3Array pathPoints = searchResult.GetPath();
        // Normalizes only when the path is not normalized yet, so whichever of Update (step 0.1)
        // or OnDrawGizmos (step 1) reaches an unnormalized path first picks the step.
        if (!pathPoints.IsNormalized)
            pathPoints.NormalizeDistance(0.1f);
        pathDistance = pathPoints.Distance;


        realTimeSinceStartup = Time.realtimeSinceStartup;
        for (int i = 0; i < loopSize; i++ )
        {
            // The T found here is reused by the GetValue loop below and by the red gizmo.
            searchDistanceT = pathPoints.GetTFromDistance(searchDistance);
        }
        GetTFromDistanceTime = (Time.realtimeSinceStartup - realTimeSinceStartup) * 1000f;


        realTimeSinceStartup = Time.realtimeSinceStartup;
        for (int i = 0; i < loopSize; i++ )
        {
            pathPoints.GetValue(searchDistanceT);
        }
        GetValueTime = (Time.realtimeSinceStartup - realTimeSinceStartup) * 1000f;

        realTimeSinceStartup = Time.realtimeSinceStartup;
        for (int i = 0; i < loopSize; i++)
        {
            nearestPointDist = pathPoints.FindNearestPointDistance(point, 3f, 2f);
        }
        FindNearestPointDistance = (Time.realtimeSinceStartup - realTimeSinceStartup) * 1000f;


        realTimeSinceStartup = Time.realtimeSinceStartup;
        for (int i = 0; i < loopSize; i++ )
        {
            // Dividing 3 by the path length expresses it in T units; on a 30-unit path that is
            // 0.1.
            nearestPointT = pathPoints.FindNearestPointT(point, 3f / pathDistance, 2f);
        }
        FindNearestPointT = (Time.realtimeSinceStartup - realTimeSinceStartup) * 1000f;

    }

    void OnDrawGizmos ()
    {
        if (path != null && path.nodeList != null)
        {
            // Show closest node
            Gizmos.DrawSphere(path.nodeList[closestNode].Pos, 1f);

            Gizmos.color = Color.red;

            PathFinding.PathState pathState = path.GetPathState(state);
            PathFinding.SearchResult searchResult = pathState.GetSearchResult();
            InterpVector3Array pathPoints = searchResult.GetPath();
            if (!pathPoints.IsNormalized)
                pathPoints.NormalizeDistance(1f);

            Gizmos.DrawSphere(pathPoints.GetValue(searchDistanceT), 1);

            Gizmos.color = Color.green;
            Gizmos.DrawSphere(pathPoints.GetValue(nearestPointT), 1);

            Gizmos.color = Color.yellow;
            // Yellow maps the distance through GetTFromDistance while magenta divides it by the
            // total length, so the two spheres show how far those mappings differ.
            Gizmos.DrawSphere(pathPoints.GetValue(pathPoints.GetTFromDistance(nearestPointDist)), 1);

            Gizmos.color = Color.magenta;
            Gizmos.DrawSphere(pathPoints.GetValue(nearestPointDist / pathPoints.Distance), 1.1f);

            Gizmos.color = Color.cyan;
            for (int i = 1; i < pathPoints.Array.Length; i++ )
            {
                Gizmos.DrawLine(pathPoints.Array[i - 1], pathPoints.Array[i]);
            }

            // Samples the path in steps of 0.01 in T to show its shape.
            for (float t = 0f; t <= 1f; t += 0.01f)
            {
                Gizmos.color = Color.white;
                Gizmos.DrawSphere(pathPoints.GetValue(t), 0.5f);
            }
        }
    }
}
