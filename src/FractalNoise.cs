using System;

/// <summary>
/// Fractal noise built from octaves of 2D gradient (Perlin-style) noise. Each octave's frequency
/// is lacunarity times the last one's and its weight falls by lacunarity^-h; octaves may have a
/// fraction, which adds that part of one more octave.
/// </summary>
public class FractalNoise
{
	float lacunarity;
	float octaves;
	float[] exponents;
	int[] perm = new int[512];

	public FractalNoise(float lacunarity, float h, float octaves)
	{
		this.lacunarity = lacunarity;
		this.octaves = octaves;

		exponents = new float[(int)octaves + 1];
		float frequency = 1.0f;
		for (int i = 0; i < exponents.Length; i++)
		{
			exponents[i] = (float)Math.Pow(frequency, -h);
			frequency *= lacunarity;
		}

		// A fixed shuffle, so every instance gives the same noise.
		Random random = new Random(0);
		for (int i = 0; i < 256; i++)
		{
			perm[i] = i;
		}
		for (int i = 255; i > 0; i--)
		{
			int j = random.Next(i + 1);
			int tmp = perm[i];
			perm[i] = perm[j];
			perm[j] = tmp;
		}
		for (int i = 0; i < 256; i++)
		{
			perm[256 + i] = perm[i];
		}
	}

	/// <summary>
	/// Hybrid multifractal: each octave is weighted by the octaves before it, so smooth low areas
	/// stay smooth and rough high areas get rougher. offset shifts the basic noise before weighting.
	/// </summary>
	public float HybridMultifractal(float x, float y, float offset)
	{
		float result = (Noise(x, y) + offset) * exponents[0];
		float weight = result;
		x *= lacunarity;
		y *= lacunarity;

		int i;
		for (i = 1; i < (int)octaves; i++)
		{
			if (weight > 1.0f)
			{
				weight = 1.0f;
			}
			float signal = (Noise(x, y) + offset) * exponents[i];
			result += weight * signal;
			weight *= signal;
			x *= lacunarity;
			y *= lacunarity;
		}

		float remainder = octaves - (int)octaves;
		if (remainder != 0f)
		{
			result += remainder * Noise(x, y) * exponents[i];
		}
		return result;
	}

	/// <summary>
	/// Gradient noise between about -1 and 1, 0 at whole coordinates.
	/// </summary>
	float Noise(float x, float y)
	{
		int xi = (int)Math.Floor(x);
		int yi = (int)Math.Floor(y);
		float xf = x - xi;
		float yf = y - yi;
		int X = xi & 255;
		int Y = yi & 255;

		float u = Fade(xf);
		float v = Fade(yf);
		float n00 = Grad(perm[perm[X] + Y], xf, yf);
		float n10 = Grad(perm[perm[X + 1] + Y], xf - 1f, yf);
		float n01 = Grad(perm[perm[X] + Y + 1], xf, yf - 1f);
		float n11 = Grad(perm[perm[X + 1] + Y + 1], xf - 1f, yf - 1f);
		return Lerp(Lerp(n00, n10, u), Lerp(n01, n11, u), v);
	}

	static float Fade(float t)
	{
		return t * t * t * (t * (t * 6f - 15f) + 10f);
	}

	static float Lerp(float a, float b, float t)
	{
		return a + (b - a) * t;
	}

	static float Grad(int hash, float x, float y)
	{
		return ((hash & 1) == 0 ? x : -x) + ((hash & 2) == 0 ? y : -y);
	}
}
