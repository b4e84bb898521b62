/*
 * Builds a nine-slice box on the SpriteRender quad batch: four corner quads of fixed size, four
 * edge quads stretched along one axis and a centre quad stretched both ways. borderSizeX and
 * borderSizeY are local-space border widths, while borderSizeU and borderSizeV are the matching
 * border fractions of the texture. BuildBox keeps the last parameters and returns early when none
 * changed. That makes calling it from Update each frame, also in the editor, rebuild only after an
 * edit.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("User Interfaces/Nine Grid Box")]
public class NineGridBox : SpriteRender
{
	public float borderSizeX = 0.1f;
	public float borderSizeY = 0.1f;

	public float borderSizeU = 0.1f;
	public float borderSizeV = 0.1f;

	public float padU;
	public float padV;

	public float width = 1f;
	public float height = 1f;

	bool isSetup = false;

	/// <summary>
	/// Starting at float.MaxValue makes the first BuildBox rebuild.
	/// </summary>
	float lastW = float.MaxValue;
	float lastH = float.MaxValue;

	float lastBX = float.MaxValue;
	float lastBY = float.MaxValue;

	float lastBU = float.MaxValue;
	float lastBV = float.MaxValue;

	float lastPadU = float.MaxValue;
	float lastPadV = float.MaxValue;

	public void RefreshBox()
	{
		// MinValue differs from any cached width, forcing the next BuildBox to rebuild.
		lastW = float.MinValue;
		BuildBox();
	}

	void BuildBox()
	{
		if (lastW == width &&
			lastH == height &&
            lastBX == borderSizeX &&
            lastBY == borderSizeY &&
            lastBV == borderSizeV &&
             lastBU == borderSizeU &&
            lastPadU == padU && 
			lastPadV == padV)
			return;
		
		if (!isSetup) {
			// Ten slots for the nine quads.
			Setup(10);
			isSetup = true;
		}


		lastW = width;
		lastH = height;
		lastBX = borderSizeX;
		lastBY = borderSizeY;
		lastPadU = padU;
		lastPadV = padV;
		lastBU = borderSizeU;
		lastBV = borderSizeV;

		float w2 = width / 2f;
		float h2 = height / 2f;

		// Rects follow SpriteRender's reading of xMin, yMin, width, height as u1, v1, u2, v2; with
		// borderSizeU and borderSizeV at 0.1, r[1] covers u 0.1 to 0.9 and v 0.9 to 1, the top
		// edge.
		Rect[] r = new Rect[9];
		r[0] = new Rect(0, 1f - borderSizeV, borderSizeU, 1f);
		r[1] = new Rect(borderSizeU, 1f - borderSizeV, 1f - borderSizeU, 1f);
		r[2] = new Rect(1f - borderSizeU, 1f - borderSizeV, 1f, 1f);

		r[3] = new Rect(0, borderSizeV, borderSizeU, 1f - borderSizeV);
		r[4] = new Rect(borderSizeU, borderSizeV, 1f - borderSizeU, 1f - borderSizeV);
		r[5] = new Rect(1f - borderSizeU, borderSizeV, 1f, 1f - borderSizeV);

		r[6] = new Rect(0, 0, borderSizeU, borderSizeV);
		r[7] = new Rect(borderSizeU, 0, 1f - borderSizeU, borderSizeV);
		r[8] = new Rect(1f - borderSizeU, 0, 1f, borderSizeV);

		ClearSprites();
		// With width and height 1 and borderSizeX and borderSizeY 0.1, this top-left quad spans x
		// -0.5 to -0.4 and y 0.4 to 0.5 around the object's origin.
		AddSprite(-w2, h2 - borderSizeY, -w2 + borderSizeX, h2, 0, ref r[0]);
		AddSprite(-w2 + borderSizeX, h2 - borderSizeY, w2 - borderSizeX, h2, 0, ref r[1]);
		AddSprite(w2 - borderSizeX, h2 - borderSizeY, w2, h2, 0, ref r[2]);

		AddSprite(-w2, -h2 + borderSizeY, -w2 + borderSizeX, h2 - borderSizeY, 0, ref r[3]);
		AddSprite(-w2 + borderSizeX, -h2 + borderSizeY, w2 - borderSizeX, h2 - borderSizeY, 0, ref r[4]);
		AddSprite(w2 - borderSizeX, -h2 + borderSizeY, w2, h2 - borderSizeY, 0, ref r[5]);

		AddSprite(-w2, -h2, -w2 + borderSizeX, -h2 + borderSizeY, 0, ref r[6]);
		AddSprite(-w2 + borderSizeX, -h2, w2 - borderSizeX, -h2 + borderSizeY, 0, ref r[7]);
		AddSprite(w2 - borderSizeX, -h2, w2, -h2 + borderSizeY, 0, ref r[8]);

		FinalizeSprite();
	}

	public float Width
	{
		get { return width; }
		set
		{
			width = value;
			lastW = float.MaxValue;
			BuildBox();
		}
	}
	public float Height
	{
		get { return height; }
		set
		{
			height = value;
			lastH = float.MaxValue;
			BuildBox();
		}
	}

	public void CreateBox(float w, float h, float b)
	{
		lastW = float.MaxValue;
		lastH = float.MaxValue;

		width = w;
		height = h;
		// Both local borders take b; the texture borders stay as they are.
		borderSizeX = b;
		borderSizeY = b;

		BuildBox();
	}

	void Start()
	{
		BuildBox();
	}

	// Update is called once per frame
	void Update()
	{
		BuildBox();
	}
}
