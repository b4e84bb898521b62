/*
 * Packs many textured quads into one mesh of fixed capacity. Setup allocates the arrays and
 * prebuilds the triangle indices for every slot. ClearSprites rewinds the write cursor, and the
 * Add and Draw methods append four vertices per quad, returning false when the quads would not
 * fit. FinalizeSprite, run from LateUpdate, uploads the arrays after a change. Setup must run
 * before any quad is added; subclasses can call it from SetupOnFirstUse, which ClearSprites
 * invokes while capacity is zero.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class SpriteRender : MonoBehaviour
{

	public enum EndCap
	{
		None,
		Point
	}
	
	
	Mesh       mesh    = null;
	Vector3[]  vertices;
	Vector2[]  uv;
	int[]      triangles;
	Color[]    colors;
	/// <summary>
	/// nextVertex is the next free slot in vertices, uv and colors and advances by four per quad;
	/// activeSprites counts quads against maximumSprites.
	/// </summary>
	int        maximumSprites;
	int        activeSprites;
	int        nextVertex;
	int        nextIndex;
	bool       dirty;
	bool       calcNormals;
	float      halfPI = Mathf.PI / 2;
	float      oneAndHalfPI = Mathf.PI * 1.5f;
	float      oneQuarterPI = Mathf.PI / 4;
	
	/// <summary>
	/// Every Rect in this class is read as u1 = xMin, v1 = yMin, u2 = width, v2 = height, so this
	/// covers the whole texture.
	/// </summary>
	protected Rect       fullUV           = new Rect(0, 0, 1, 1);
	
	public int  MaxSprites
	{
		get { return maximumSprites; }
	}
	
	/// <summary>
	/// Colors are stored per vertex only when colors is true; otherwise the color passed to the Add
	/// methods is ignored. normals makes FinalizeSprite recalculate normals.
	/// </summary>
	public void Setup(int maxSprites, bool normals = false, bool colors = false)
	{
		mesh = new Mesh();
		
		MeshFilter mf = GetComponent<MeshFilter>();
		if(mf)
		{
			mf.mesh = mesh;
		}
		
		
		maximumSprites = maxSprites;
		vertices       = new Vector3[maxSprites * 4];
		uv             = new Vector2[maxSprites * 4];
		triangles      = new int[maxSprites * 6];
		if(colors)
		{
			this.colors = new Color[maxSprites * 4];
		}
		else
		{
			this.colors = null;
		}
		
		int   v = 0;
		nextIndex   = 0;
		calcNormals = normals;
		
		// Each slot gets the fixed pattern v, v+2, v+1 and v+1, v+2, v+3, so the second quad (v =
		// 4) fills triangles[6..11] with 4, 6, 5, 5, 6, 7; indices never change afterwards.
		while(nextIndex < triangles.Length)
		{
			triangles[nextIndex    ] = v;
			triangles[nextIndex + 1] = v + 2;
			triangles[nextIndex + 2] = v + 1;
			triangles[nextIndex + 3] = v + 1;
			triangles[nextIndex + 4] = v + 2;
			triangles[nextIndex + 5] = v + 3;
			
			nextIndex += 6;
			v         += 4;
		}
	}
	
	/// <summary>
	/// Returns the UV rect of one frame in a grid of width columns by height rows over srcRect,
	/// rows counted from the top. For srcRect (0, 0, 1, 1), width 4, height 2 and frame 5: integer
	/// division gives row 1 and column 1, and the result is (0.25, 0.5, 0.5, 0), u 0.25 to 0.5 and
	/// v 0.5 down to 0.
	/// </summary>
	public Rect AnimatedAtlas(int frame, ref Rect srcRect, int width, int height)
	{
		if (width <= 0 || height <= 0)
			return fullUV;
		
		float   frameWidth  = srcRect.width / width;
		float   frameHeight = srcRect.height / height;
		float   frameSpot = frame / width;
		int column = (int)frame - ((int)frameSpot * width);
		
		float x = srcRect.xMin + column * frameWidth;
		float y = 1f - (srcRect.yMin + (int)frameSpot * frameHeight);
		
		return new Rect(x, y, x + frameWidth, y - frameHeight);
	}
	
	public virtual void SetupOnFirstUse()
	{
		
	}
	
	/// <summary>
	/// Rewinds the cursors without clearing the arrays; dirty makes the next FinalizeSprite zero
	/// the old vertices.
	/// </summary>
	public void ClearSprites()
	{
		if(maximumSprites == 0)
			SetupOnFirstUse();
		
		activeSprites = 0;
		nextIndex     = 0;
		nextVertex    = 0;
		dirty         = true;	
	}
	
	public bool AddSprite(float x1, float y1, float x2, float y2, float z, ref Rect uv)
	{
		return AddSprite(x1, y1, x2, y2, z, ref uv, Color.white);
	}
	
	/// <summary>
	/// Vertex 0 is (x1, y1), 1 is (x2, y1), 2 is (x1, y2) and 3 is (x2, y2). Once maximumSprites
	/// quads are active it writes nothing and returns false.
	/// </summary>
	public bool AddSprite(float x1, float y1, float x2, float y2, float z, ref Rect uv, Color c)
	{
		if(activeSprites >= maximumSprites)
		{
			return false;
		}
		
		vertices[nextVertex    ].x = x1;
		vertices[nextVertex    ].y = y1;
		vertices[nextVertex    ].z = z;
		vertices[nextVertex + 1].x = x2;
		vertices[nextVertex + 1].y = y1;
		vertices[nextVertex + 1].z = z;
		vertices[nextVertex + 2].x = x1;
		vertices[nextVertex + 2].y = y2;
		vertices[nextVertex + 2].z = z;
		vertices[nextVertex + 3].x = x2;
		vertices[nextVertex + 3].y = y2;
		vertices[nextVertex + 3].z = z;
		
		// uv.width and uv.height are the far u and v, so Rect(0.2, 0, 0.4, 1) maps u 0.2 to 0.4,
		// not 0.2 to 0.6.
		this.uv[nextVertex    ].x = uv.xMin;
		this.uv[nextVertex    ].y = uv.yMin;
		this.uv[nextVertex + 1].x = uv.width;
		this.uv[nextVertex + 1].y = uv.yMin;
		this.uv[nextVertex + 2].x = uv.xMin;
		this.uv[nextVertex + 2].y = uv.height;
		this.uv[nextVertex + 3].x = uv.width;
		this.uv[nextVertex + 3].y = uv.height;
		
		if(this.colors != null && this.colors.Length > 0)
		{
			colors[nextVertex + 0] = c;
			colors[nextVertex + 1] = c;
			colors[nextVertex + 2] = c;
			colors[nextVertex + 3] = c;
		}
		
		nextVertex += 4;
		activeSprites++;
		dirty      =  true;
		
		return true;
	}
	
	public bool AddSpriteRotated(float x, float y, float z, float radius, float rotation, ref Rect uv)
	{
		return AddSpriteRotated(x, y, z, radius, rotation, ref uv, Color.white);
	}
	
	public bool AddSpriteRotated(float x, float y, float z, float radius, float rotation, ref Rect uv, Color c)
	{
		if(activeSprites >= maximumSprites)
		{
			return false;
		}
		
		// radius is the half-diagonal, so radius 1 gives sides of about 1.414. The 5π/4 offset
		// puts, at rotation 0, vertex 0 at (x + 0.707r, y + 0.707r), 1 upper left, 2 lower right
		// and 3 lower left: AddSprite's corner order turned half a turn.
		rotation += oneAndHalfPI - oneQuarterPI;
		
		vertices[nextVertex + 2].x = x + (radius * Mathf.Cos(rotation + halfPI));
		vertices[nextVertex + 2].y = y + (radius * Mathf.Sin(rotation + halfPI));
		vertices[nextVertex + 2].z = z;
		
		vertices[nextVertex + 0].x = x + (radius * Mathf.Cos(rotation + Mathf.PI));
		vertices[nextVertex + 0].y = y + (radius * Mathf.Sin(rotation + Mathf.PI));
		vertices[nextVertex + 0].z = z;
		
		vertices[nextVertex + 3].x = x + (radius * Mathf.Cos(rotation));
		vertices[nextVertex + 3].y = y + (radius * Mathf.Sin(rotation));
		vertices[nextVertex + 3].z = z;
		
		vertices[nextVertex + 1].x = x + radius * Mathf.Cos(rotation + oneAndHalfPI);
		vertices[nextVertex + 1].y = y + radius * Mathf.Sin(rotation + oneAndHalfPI);
		vertices[nextVertex + 1].z = z;
		
		this.uv[nextVertex    ].x = uv.xMin;
		this.uv[nextVertex    ].y = uv.yMin;
		this.uv[nextVertex + 1].x = uv.width;
		this.uv[nextVertex + 1].y = uv.yMin;
		this.uv[nextVertex + 2].x = uv.xMin;
		this.uv[nextVertex + 2].y = uv.height;
		this.uv[nextVertex + 3].x = uv.width;
		this.uv[nextVertex + 3].y = uv.height;

		if(colors != null)
		{
			colors[nextVertex + 0] = c;
			colors[nextVertex + 1] = c;
			colors[nextVertex + 2] = c;
			colors[nextVertex + 3] = c;
		}

		nextVertex += 4;
		activeSprites++;
		dirty      =  true;
		
		return true;
	}
	
	public bool AddSpriteRotated(float x, float y, float z, float width, float height, float rotation, ref Rect uv, Color c)
	{
		if(activeSprites >= maximumSprites)
		{
			return false;
		}
		
		// Same corners, but x offsets scale by width and y offsets by height.
		rotation += oneAndHalfPI - oneQuarterPI;
		
		vertices[nextVertex + 2].x = x + (width * Mathf.Cos(rotation + halfPI));
		vertices[nextVertex + 2].y = y + (height * Mathf.Sin(rotation + halfPI));
		vertices[nextVertex + 2].z = z;
		
		vertices[nextVertex + 0].x = x + (width * Mathf.Cos(rotation + Mathf.PI));
		vertices[nextVertex + 0].y = y + (height * Mathf.Sin(rotation + Mathf.PI));
		vertices[nextVertex + 0].z = z;
		
		vertices[nextVertex + 3].x = x + (width * Mathf.Cos(rotation));
		vertices[nextVertex + 3].y = y + (height * Mathf.Sin(rotation));
		vertices[nextVertex + 3].z = z;
		
		vertices[nextVertex + 1].x = x + width * Mathf.Cos(rotation + oneAndHalfPI);
		vertices[nextVertex + 1].y = y + height * Mathf.Sin(rotation + oneAndHalfPI);
		vertices[nextVertex + 1].z = z;
		
		this.uv[nextVertex    ].x = uv.xMin;
		this.uv[nextVertex    ].y = uv.yMin;
		this.uv[nextVertex + 1].x = uv.width;
		this.uv[nextVertex + 1].y = uv.yMin;
		this.uv[nextVertex + 2].x = uv.xMin;
		this.uv[nextVertex + 2].y = uv.height;
		this.uv[nextVertex + 3].x = uv.width;
		this.uv[nextVertex + 3].y = uv.height;
		
		if(colors != null)
		{
			colors[nextVertex + 0] = c;
			colors[nextVertex + 1] = c;
			colors[nextVertex + 2] = c;
			colors[nextVertex + 3] = c;
		}
		
		nextVertex += 4;
		activeSprites++;
		dirty      =  true;
		
		return true;
	}

	public bool DrawLineSegment(Vector3 start, Vector3 end, float width, ref Rect uv)
	{
		return DrawLineSegment(start, end, Vector3.forward, width, ref uv, Color.white);
	}
	
	public bool DrawLineSegment(Vector3 start, Vector3 end, float width, ref Rect uv, Color c)
	{
		return DrawLineSegment(start, end, Vector3.forward, width, ref uv, c);
	}
	
	/// <summary>
	/// The sideways offset is the normalized direction crossed with direction. When start equals
	/// end the offset is zero and the quad collapses. Returns false unless at least two slots are
	/// free.
	/// </summary>
	public bool DrawLineSegment(Vector3 start, Vector3 end, Vector3 direction, float width, ref Rect uv, Color c)
	{
		if(activeSprites + 1 >= maximumSprites)
		{
			return false;
		}
		
		width /= 2;
		
		Vector3 diff = end - start;
		diff.Normalize();
		
		Vector3 cross = Vector3.Cross(diff, direction);
		Vector3 w1 = cross * -width;
		Vector3 w2 = cross * width;
		
		vertices[nextVertex    ] = start + w1;
		vertices[nextVertex + 1] = start + w2;
		vertices[nextVertex + 2] = end + w1;
		vertices[nextVertex + 3] = end + w2;
		
		// u runs from uv.width at start to uv.xMin at end; v is uv.yMin on the w1 side and
		// uv.height on the w2 side.
		this.uv[nextVertex + 2].x = uv.xMin;
		this.uv[nextVertex + 2].y = uv.yMin;
		this.uv[nextVertex + 0].x = uv.width;
		this.uv[nextVertex + 0].y = uv.yMin;
		this.uv[nextVertex + 3].x = uv.xMin;
		this.uv[nextVertex + 3].y = uv.height;
		this.uv[nextVertex + 1].x = uv.width;
		this.uv[nextVertex + 1].y = uv.height;
		
		if(colors != null)
		{
			colors[nextVertex + 0] = c;
			colors[nextVertex + 1] = c;
			colors[nextVertex + 2] = c;
			colors[nextVertex + 3] = c;
		}
		
		nextVertex += 4;
		activeSprites++;
		dirty      =  true;
		
		return true;
	}

	public bool DrawLine(ref Vector3[] points, float width, ref Rect uv)
	{
		// Vector3.back, where the other overloads pass Vector3.forward, flips the cross product
		// and so which side gets uv.yMin.
		return DrawLine(ref points, 0, points.Length, width, Vector3.back, ref uv, Color.white, EndCap.None);
	}

	public bool DrawLine(ref Vector3[] points, float width, ref Rect uv, Color c)
	{
		return DrawLine(ref points, 0, points.Length, width, Vector3.forward, ref uv, c, EndCap.None);
	}

	public bool DrawLine(ref Vector3[] points, int start, int end, float width, ref Rect uv, Color c)
	{
		return DrawLine(ref points, start, end, width, Vector3.forward, ref uv, c, EndCap.None);
	}

	/// <summary>
	/// Draws one quad per segment from points[start] to points[end], both clamped into the array,
	/// so four points with end past the array give three quads. The check below passes when the
	/// segments exactly fill the free slots, and it runs before the empty check, so a full batch
	/// logs even for one point.
	/// </summary>
	public bool DrawLine(ref Vector3[] points, int start, int end, float width, Vector3 facing, ref Rect uv, Color c, EndCap cap)
	{
		start = Mathf.Clamp(start, 0, points.Length - 1);
		end = Mathf.Clamp(end, 0, points.Length - 1);
		int renderLength = end - start - 1;

		if (activeSprites + renderLength >= maximumSprites)
		{
			Utils.LogError("not drawing. Length exceeded. Active: " + activeSprites + " Length: " + renderLength + " Max: " + maximumSprites);
			return false;
		}

		if (renderLength < 0)
		{
			return false;
		}

		width /= 2;

		Vector3 diff1 = points[start + 1] - points[start];
		diff1.Normalize();

		Vector3 cross = Vector3.Cross(diff1, facing);
		Vector3 w1 = cross * width;
		Vector3 w2 = cross * -width;

		Vector3 p1 = points[start] + w1;
		Vector3 p2 = points[start] + w2;

		Vector3 diff2 = diff1;
		Vector3 nextEnd1;
		Vector3 nextEnd2;
		// Splits the u range evenly: uv (0, 0, 1, 1) over four segments gives each quad 0.25,
		// advanced by xPos.
		float length = (uv.xMax - uv.xMin) / (end - start);

		float xPos = uv.xMin;
		for (int i = start; i < end; i++)
		{
			if (i < end - 1)
			{
				diff2 = points[i + 2] - points[i + 1];
				diff2.Normalize();
			}
			else
			{
				diff2 = diff1;
			}

			// avg bisects the incoming and outgoing directions; at the last point diff2 repeats
			// diff1, leaving a square end.
			Vector3 avg = diff2 + diff1;
			avg.Normalize();

			cross = Vector3.Cross(avg, facing);

			// Dividing by the cosine to the bisector keeps the half-width perpendicular to the
			// segment: a 90° turn has dot 0.707, so the joint offset is 1.414 times the
			// half-width.
			float mag = width / Vector3.Dot(diff1, avg);

			diff1 = diff2;

			w1 = cross * mag;
			w2 = cross * -mag;
			nextEnd1 = points[i + 1] + w1;
			nextEnd2 = points[i + 1] + w2;

			// Point caps merge the first quad's start vertices and the last quad's end vertices at
			// their midpoint, with v at uv.yMin + uv.height / 2.
			if (cap == EndCap.Point && i == start)
			{
				p1 = Vector3.Lerp(p1, p2, 0.5f);
				p2 = p1;
			}

			if (cap == EndCap.Point && i == end - 1)
			{
				nextEnd1 = Vector3.Lerp(nextEnd1, nextEnd2, 0.5f);
				nextEnd2 = nextEnd1;
			}

			vertices[nextVertex    ] = p1;
			vertices[nextVertex + 1] = p2;
			vertices[nextVertex + 2] = nextEnd1;
			vertices[nextVertex + 3] = nextEnd2;

			// End vertices carry over as the next quad's start, so quads meet without gaps.
			p1 = nextEnd1;
			p2 = nextEnd2;

			this.uv[nextVertex + 2].x = xPos + length;
			this.uv[nextVertex + 2].y = uv.yMin;
			this.uv[nextVertex + 0].x = xPos;
			this.uv[nextVertex + 0].y = uv.yMin;
			this.uv[nextVertex + 3].x = xPos + length;
			this.uv[nextVertex + 3].y = uv.height;
			this.uv[nextVertex + 1].x = xPos;
			this.uv[nextVertex + 1].y = uv.height;

			if (cap == EndCap.Point && i == start)
			{
				this.uv[nextVertex + 0].y = uv.yMin + uv.height / 2f;
				this.uv[nextVertex + 1].y = this.uv[nextVertex + 0].y;
			}

			if (cap == EndCap.Point && i == end - 1)
			{
				this.uv[nextVertex + 2].y = uv.yMin + uv.height / 2f;
				this.uv[nextVertex + 3].y = this.uv[nextVertex + 2].y;
			}

			if (colors != null)
			{
				colors[nextVertex + 0] = c;
				colors[nextVertex + 1] = c;
				colors[nextVertex + 2] = c;
				colors[nextVertex + 3] = c;
			}

			xPos += length;

			nextVertex += 4;
			activeSprites++;
		}

		dirty = true;

		return true;
	}
	
	public void FinalizeSprite()
	{
		if(!dirty || vertices == null)
			return;
		
		int   vertexCount   = maximumSprites * 4;
		
		// Zeroing collapses unused slots' prebuilt triangles onto the origin so they draw nothing;
		// the bounds then include the origin.
		while(nextVertex < vertexCount)
			vertices[nextVertex++] = Vector3.zero;

		mesh.vertices  = vertices;
		mesh.triangles = triangles;
		mesh.uv        = uv;

		if (colors != null)
		{
			mesh.colors = colors;
		}
		
		mesh.RecalculateBounds();
		
		if(calcNormals)
		{
			mesh.RecalculateNormals();
		}
		
		dirty          = false;
	}
	
	/// <summary>
	/// Runs after every Update, so quads added during Update are uploaded once per frame.
	/// </summary>
	protected void LateUpdate()
	{
		FinalizeSprite();
	}
}
