using UnityEngine;

/// <summary>
/// Colours spread evenly over t from 0 (first) to 1 (last); GetValue blends the two around t.
/// </summary>
public class InterpColorArray
{
	Color[] values;

	public InterpColorArray(Color[] values)
	{
		this.values = values;
	}

	public Color GetValue(float t)
	{
		if (values.Length == 1)
		{
			return values[0];
		}
		float f = Mathf.Clamp01(t) * (values.Length - 1);
		int i = Mathf.Min(Mathf.FloorToInt(f), values.Length - 2);
		return Color.Lerp(values[i], values[i + 1], f - i);
	}
}

/// <summary>
/// Numbers spread evenly over t from 0 (first) to 1 (last); GetValue blends the two around t.
/// </summary>
public class InterpFloatArray
{
	float[] values;

	public InterpFloatArray(float[] values)
	{
		this.values = values;
	}

	public float GetValue(float t)
	{
		if (values.Length == 1)
		{
			return values[0];
		}
		float f = Mathf.Clamp01(t) * (values.Length - 1);
		int i = Mathf.Min(Mathf.FloorToInt(f), values.Length - 2);
		return Mathf.Lerp(values[i], values[i + 1], f - i);
	}
}
