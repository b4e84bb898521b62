/*
 * Draws sprites from a three-entry atlas table using the same scheme as ReefItems: a static
 * rectangle array filled once by the first constructor, looked up by ID or raw index, and
 * forwarded to the inherited AddSprite or AddSpriteRotated. PadRect changes the shared table for
 * every instance.
 */
using System;
using UnityEngine;

public class SeaFloor : SpriteRender
{
	/// <summary>
	/// Members 0 to 2 index uvRect; None, 3, equals the array length, so it only signals a failed
	/// FindIDFromName and throws IndexOutOfRangeException if drawn.
	/// </summary>
	public enum ID : int
	{
		TILEABLE_SANDY=0,
		TILEABLE_ROCKY=1,
		TRANSITION_1=2,
		None = 3
	};


	private float defZ = 0.0f;
	public SeaFloor(float defaultZ)
	{
		defZ = defaultZ;
		InitializeUVRect();
	}
	
	public SeaFloor()
	{
		InitializeUVRect();
	}
	
	static public int Length
	{
		get { return SeaFloor.uvRect.Length; }
	}
	
	/// <summary>
	/// Widens the shared rectangle by x on each horizontal edge and y on each vertical edge;
	/// repeated calls accumulate, and padding applied before the first constructor is overwritten
	/// by InitializeUVRect.
	/// </summary>
	static public void PadRect(ID id,float x,float y)
	{
		SeaFloor.uvRect[(int)id].xMin -= x;
		SeaFloor.uvRect[(int)id].xMax += x;
		SeaFloor.uvRect[(int)id].yMin -= y;
		SeaFloor.uvRect[(int)id].yMax += y;
	}
	
	static public Rect GetAtlasRect(ID id)
	{
		return SeaFloor.uvRect[(int)id];
	}
	
	public Rect GetAtlasRect(int index)
	{
		return SeaFloor.uvRect[index];
	}
	
	/// <summary>
	/// Case-insensitive scan of the three names; "tileable_rocky" gives TILEABLE_ROCKY, anything
	/// else gives ID.None, and null throws.
	/// </summary>
	public static ID FindIDFromName(string name)
	{
		for (int i = 0; i < SeaFloor.Length; i++)
		{
			ID id = (ID)i;
			if (id.ToString().ToLower() == name.ToLower())
			{
				return id;
			}
		}
		return ID.None;
	}

	public bool DrawSprite(ID id, float x1, float y1, float x2, float y2, float z)
	{
		return AddSprite(x1, y1, x2, y2, z, ref SeaFloor.uvRect[(int)id]);
	}

	public bool DrawSprite(ID id, float x1, float y1, float x2, float y2)
	{
		return AddSprite(x1, y1, x2, y2, defZ, ref SeaFloor.uvRect[(int)id]);
	}

	public bool DrawSpriteRotated(ID id, float x, float y, float z, float radius, float rotation)
	{
		return AddSpriteRotated(x, y, z, radius, rotation, ref SeaFloor.uvRect[(int)id]);
	}

	public bool DrawSpriteRotated(ID id, float x, float y, float radius, float rotation)
	{
		return AddSpriteRotated(x, y, defZ, radius, rotation, ref SeaFloor.uvRect[(int)id]);
	}

	/// <summary>
	/// Depth comes from pos.z, not defZ.
	/// </summary>
	public bool DrawSpriteRotated(ID id, Vector3 pos, float radius, float rotation)
	{
		return AddSpriteRotated(pos.x, pos.y, pos.z, radius, rotation, ref SeaFloor.uvRect[(int)id]);
	}

	public bool DrawSprite( int index, float x1, float y1, float x2, float y2, float z )
	{
		return AddSprite( x1, y1, x2, y2, z, ref SeaFloor.uvRect[index] );
	}

	public bool DrawSpriteRotated( int index, float x, float y, float z, float radius, float rotation )
	{
		return AddSpriteRotated( x, y, z, radius, rotation, ref SeaFloor.uvRect[index] );
	}

	public bool DrawSprite(int index, float x1, float y1, float x2, float y2)
	{
		return AddSprite(x1, y1, x2, y2, defZ, ref SeaFloor.uvRect[index]);
	}

	public bool DrawSpriteRotated(int index, float x, float y, float radius, float rotation)
	{
		return AddSpriteRotated(x, y, defZ, radius, rotation, ref SeaFloor.uvRect[index]);
	}

	public bool DrawSpriteRotated(int index, Vector3 pos, float radius, float rotation)
	{
		return AddSpriteRotated(pos.x, pos.y, pos.z, radius, rotation, ref SeaFloor.uvRect[index]);
	}
	
	/// <summary>
	/// Adding a tile needs a new ID before None, a larger array, a higher None and a line in
	/// InitializeUVRect.
	/// </summary>
	private static Rect[] uvRect = new Rect[3];
	private static bool initRect = false;
	
	// This method is to hard code the texture atlas. This is to avoid mysterious crash when we load in the texture atlas during the application initialization.
	private void InitializeUVRect()
	{
		// Only the first SeaFloor construction fills the table; this flag is separate from the one
		// in ReefItems, so each class initializes independently.
		if (initRect) return;
		initRect = true;
		uvRect[(int)ID.TILEABLE_SANDY] = new Rect(0.000000f,0.000000f,0.375000f,0.375000f);
		uvRect[(int)ID.TILEABLE_ROCKY] = new Rect(0.3764648f,0.000000f,0.7514648f,0.375000f);
		uvRect[(int)ID.TRANSITION_1] = new Rect(0.000000f,0.3764648f,0.375000f,0.7514648f);
		
	}
}
