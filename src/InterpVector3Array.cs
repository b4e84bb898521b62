using UnityEngine;

/// <summary>
/// A path through a list of points. GetValue(t) runs along the points with t from 0 (first point)
/// to 1 (last point), each segment taking an equal share of t; GetTFromDistance converts a
/// distance along the path into that t. After NormalizeDistance the points are evenly spaced, so
/// t is also the fraction of the path's length.
/// </summary>
public class InterpVector3Array
{
	Vector3[] points;
	float[] lengths;	// distance along the path at each point
	bool normalized = false;
	int currentIndex = 0;

	/// <summary>
	/// Caller data about the points, e.g. an int[] giving each point's path node; NormalizeDistance
	/// carries such an int[] over to the new points.
	/// </summary>
	public object MetaData;

	public InterpVector3Array(Vector3[] points)
	{
		this.points = points;
		Measure();
	}

	public Vector3[] Array
	{
		get { return points; }
	}

	/// <summary>
	/// The length of the path.
	/// </summary>
	public float Distance
	{
		get { return lengths.Length > 0 ? lengths[lengths.Length - 1] : 0f; }
	}

	public bool IsNormalized
	{
		get { return normalized; }
	}

	/// <summary>
	/// The point that starts the segment of the last GetValue.
	/// </summary>
	public int CurrentIndex
	{
		get { return currentIndex; }
	}

	/// <summary>
	/// Replaces the points by points spaced evenly along the path, at most step apart, keeping the
	/// first and last point.
	/// </summary>
	public void NormalizeDistance(float step = 1.0f)
	{
		if (points.Length < 2 || Distance <= 0f || step <= 0f)
		{
			normalized = true;
			return;
		}
		int segments = Mathf.Max(1, (int)System.Math.Ceiling(Distance / step));
		Vector3[] newPoints = new Vector3[segments + 1];
		int[] source = new int[segments + 1];
		for (int i = 0; i <= segments; i++)
		{
			newPoints[i] = GetValue(GetTFromDistance(Distance * i / segments));
			source[i] = currentIndex;
		}
		int[] meta = MetaData as int[];
		if (meta != null && meta.Length == points.Length)
		{
			int[] newMeta = new int[newPoints.Length];
			for (int i = 0; i < newMeta.Length; i++)
			{
				newMeta[i] = meta[source[i]];
			}
			MetaData = newMeta;
		}
		points = newPoints;
		Measure();
		normalized = true;
	}

	/// <summary>
	/// The t of the point that lies distance along the path (clamped to the path).
	/// </summary>
	public float GetTFromDistance(float distance)
	{
		int count = points.Length;
		if (count < 2 || Distance <= 0f)
		{
			return 0f;
		}
		distance = Mathf.Clamp(distance, 0f, Distance);
		// last point whose distance along the path is not past the given one
		int lo = 0, hi = count - 1;
		while (hi - lo > 1)
		{
			int mid = (lo + hi) / 2;
			if (lengths[mid] <= distance)
				lo = mid;
			else
				hi = mid;
		}
		float segment = lengths[lo + 1] - lengths[lo];
		float f = segment > 0f ? (distance - lengths[lo]) / segment : 0f;
		return (lo + f) / (count - 1);
	}

	public Vector3 GetValue(float t)
	{
		int count = points.Length;
		if (count == 0)
		{
			return Vector3.zero;
		}
		if (count == 1)
		{
			currentIndex = 0;
			return points[0];
		}
		float f = Mathf.Clamp01(t) * (count - 1);
		int i = Mathf.Min(Mathf.FloorToInt(f), count - 2);
		currentIndex = i;
		return Vector3.Lerp(points[i], points[i + 1], f - i);
	}

	/// <summary>
	/// The distance along the path of the path's point nearest to position. With a window, the
	/// path is sampled every window units and the best sample is refined by steps that shrink by
	/// divisor each time; without one every segment is measured exactly.
	/// </summary>
	public float FindNearestPointDistance(Vector3 position, float window = 0f, float divisor = 2f)
	{
		if (points.Length < 2)
		{
			return 0f;
		}
		if (window <= 0f)
		{
			return NearestExact(position);
		}
		if (divisor <= 1f)
		{
			divisor = 2f;
		}
		float best = 0f;
		float bestSqr = float.MaxValue;
		for (float d = 0f; ; d += window)
		{
			float clamped = Mathf.Min(d, Distance);
			float sqr = (PointAt(clamped) - position).sqrMagnitude;
			if (sqr < bestSqr)
			{
				bestSqr = sqr;
				best = clamped;
			}
			if (d >= Distance)
				break;
		}
		for (float w = window / divisor; w > 0.01f; w /= divisor)
		{
			foreach (float d in new float[] { best - w, best + w })
			{
				float clamped = Mathf.Clamp(d, 0f, Distance);
				float sqr = (PointAt(clamped) - position).sqrMagnitude;
				if (sqr < bestSqr)
				{
					bestSqr = sqr;
					best = clamped;
				}
			}
		}
		return best;
	}

	/// <summary>
	/// As FindNearestPointDistance, with the window given in t (a fraction of the path's length)
	/// and the result returned as a t.
	/// </summary>
	public float FindNearestPointT(Vector3 position, float window, float divisor)
	{
		return GetTFromDistance(FindNearestPointDistance(position, window * Distance, divisor));
	}

	/// <summary>
	/// Puts every point groundOffset above the ground found by a ray cast down from castHeight above
	/// it against layerMask; points with no ground below stay where they are.
	/// </summary>
	public void SnapToGround(float castHeight, float groundOffset, int layerMask)
	{
		for (int i = 0; i < points.Length; i++)
		{
			RaycastHit hit;
			Ray ray = new Ray(points[i] + Vector3.up * castHeight, Vector3.down);
			if (Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask))
			{
				points[i].y = hit.point.y + groundOffset;
			}
		}
		Measure();
	}

	Vector3 PointAt(float distance)
	{
		return GetValue(GetTFromDistance(distance));
	}

	float NearestExact(Vector3 position)
	{
		float best = 0f;
		float bestSqr = float.MaxValue;
		for (int i = 0; i < points.Length - 1; i++)
		{
			Vector3 a = points[i];
			Vector3 ab = points[i + 1] - a;
			float lenSqr = ab.sqrMagnitude;
			float u = lenSqr > 0f ? Mathf.Clamp01(Vector3.Dot(position - a, ab) / lenSqr) : 0f;
			float sqr = (a + ab * u - position).sqrMagnitude;
			if (sqr < bestSqr)
			{
				bestSqr = sqr;
				best = lengths[i] + u * (lengths[i + 1] - lengths[i]);
			}
		}
		return best;
	}

	void Measure()
	{
		lengths = new float[points.Length];
		for (int i = 1; i < points.Length; i++)
		{
			lengths[i] = lengths[i - 1] + Vector3.Distance(points[i - 1], points[i]);
		}
	}
}
