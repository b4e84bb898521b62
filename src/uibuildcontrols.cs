/*
 * Keeps a static table of 14 Rect values, one per ID, and passes the chosen entry to the inherited
 * AddSprite or AddSpriteRotated when a draw method runs. Whichever instance is constructed first
 * fills the table. All instances then share it, along with any PadRect changes. Overloads that
 * omit z draw at the depth given to the constructor, or at 0 after the parameterless one.
 */
using System;
using UnityEngine;



public class uibuildcontrols : SpriteRender 
{    
    /// <summary>
    /// Depth for the overloads with no z argument; only the one-argument constructor assigns it.
    /// </summary>
    private float defZ;
	public uibuildcontrols(float defaultZ)
	{
	 	defZ = defaultZ;
        InitializeUVRect();
	}
	
	public uibuildcontrols()
	{
        InitializeUVRect();
	}

	/// <summary>
	/// Each value is the index of its rect; None, at 14, equals Length and has no entry, so drawing
	/// with it throws IndexOutOfRangeException.
	/// </summary>
	public enum ID
	{
		CONTROL_BKG = 0,
		BUILD_BKG = 1,
		CONTROL_UPGRADE_HIGHLIGHT = 2,
		CONTROL_SELL_REGULAR = 3,
		CONTROL_SELL_PUSH = 4,
		CONTROL_SELL_HIGHLIGHT = 5,
		BUILD_BUILD_HIGHLIGHT = 6,
		BUILD_BUILD_PUSH = 7,
		BUILD_BUILD_REGULAR = 8,
		BUILD_CANCEL_REGULAR = 9,
		BUILD_CANCEL_HIGHLIGHT = 10,
		BUILD_CANCEL_PUSH = 11,
		CONTROL_UPGRADE_REGULAR = 12,
		CONTROL_UPGRADE_PUSH = 13,
		None
	}

	
 	/// <summary>
 	/// Must stay larger than the highest real ID value; a new ID needs both a bigger array and an
 	/// assignment below.
 	/// </summary>
 	private static Rect[] uvRect = new Rect[14];
    private static bool initRect = false;

   
 private void InitializeUVRect()
    {
        // Later constructions return here, so PadRect changes survive new instances.
        if (initRect)
            return;
        initRect = true;
		
		//left, top, right, bottom
		uvRect[(int)ID.CONTROL_BKG] = new Rect(0.4921875f, 0.0000000f, 0.9902344f, 0.7128906f);
		uvRect[(int)ID.BUILD_BKG] = new Rect(0.0000000f, 0.0000000f, 0.4892578f, 0.7500000f);
		uvRect[(int)ID.CONTROL_UPGRADE_HIGHLIGHT] = new Rect(0.0000000f, 0.7529297f, 0.1865234f, 0.8525391f);
		uvRect[(int)ID.CONTROL_SELL_REGULAR] = new Rect(0.6816406f, 0.7158203f, 0.8085938f, 0.8427734f);
		uvRect[(int)ID.CONTROL_SELL_PUSH] = new Rect(0.6816406f, 0.8457031f, 0.8085938f, 0.9726563f);
		uvRect[(int)ID.CONTROL_SELL_HIGHLIGHT] = new Rect(0.8115234f, 0.7158203f, 0.9384766f, 0.8427734f);
		uvRect[(int)ID.BUILD_BUILD_HIGHLIGHT] = new Rect(0.0000000f, 0.8554688f, 0.1865234f, 0.9550781f);
		uvRect[(int)ID.BUILD_BUILD_PUSH] = new Rect(0.1894531f, 0.7529297f, 0.3759766f, 0.8525391f);
		uvRect[(int)ID.BUILD_BUILD_REGULAR] = new Rect(0.1894531f, 0.8554688f, 0.3759766f, 0.9550781f);
		uvRect[(int)ID.BUILD_CANCEL_REGULAR] = new Rect(0.3789063f, 0.7529297f, 0.4814453f, 0.8378906f);
		uvRect[(int)ID.BUILD_CANCEL_HIGHLIGHT] = new Rect(0.3789063f, 0.8554688f, 0.4814453f, 0.9404297f);
		uvRect[(int)ID.BUILD_CANCEL_PUSH] = new Rect(0.8115234f, 0.8457031f, 0.9140625f, 0.9306641f);
		uvRect[(int)ID.CONTROL_UPGRADE_REGULAR] = new Rect(0.4921875f, 0.7158203f, 0.6787109f, 0.8154297f);
		uvRect[(int)ID.CONTROL_UPGRADE_PUSH] = new Rect(0.4921875f, 0.8183594f, 0.6787109f, 0.9179688f);
    }
	
	// for scene management
	public static int Length
	{
		get { return uvRect.Length; }
	}
	
	/// <summary>
	/// Lowers xMin and yMin and raises xMax and yMax, so the width grows by 2x and the height by
	/// 2y; with y = 0.002 the height rises by 0.004. The change stays in the shared table and adds
	/// up over calls.
	/// </summary>
	public static void PadRect(ID id, float x, float y)
	{
		uvRect[(int)id].xMin -= x;
		uvRect[(int)id].xMax += x;
		uvRect[(int)id].yMin -= y;
		uvRect[(int)id].yMax += y;		
	}
	
	public static Rect GetAtlasRect(ID id)
	{
		return uvRect[(int)id];
	}

	/// <summary>
	/// Returns a copy of the struct; an index outside 0 to 13 throws IndexOutOfRangeException.
	/// </summary>
	public Rect GetAtlasRect(int index)
	{
		return uvRect[index];
	}
	
	/// <summary>
	/// Compares lower-cased names, so "Build_Cancel_Push" finds BUILD_CANCEL_PUSH (11); a name with
	/// no match, or the name "none", returns None.
	/// </summary>
	public static ID FindIDFromName(string name)
	{
		for( int i = 0; i < Length; i++)
		{
			ID id = (ID)i;
			if(id.ToString().ToLower() == name.ToLower())
				return id;
		}
		return ID.None;
		
	}
	
	// updated methods using parameters instead of having to set defaultZ

	public bool DrawSprite(ID id, float x1, float y1, float x2, float y2, float z)
	{
		return AddSprite(x1, y1, x2, y2, z, ref uvRect[(int)id]);
	}	

	public bool DrawSprite(ID id, float x1, float y1, float x2, float y2)
	{
		// Uses defZ, so an instance made without a depth draws at 0.
		return AddSprite(x1, y1, x2, y2, defZ, ref uvRect[(int)id]);
	}	

	public bool DrawSpriteRotated(ID id, float x, float y, float z, float radius, float rotation)
	{
		return AddSpriteRotated(x, y, z, radius, rotation, ref uvRect[(int)id]);
	}	
	
	public bool DrawSpriteRotated(ID id, float x, float y, float radius, float rotation)
	{
		return AddSpriteRotated(x, y, defZ, radius, rotation, ref uvRect[(int)id]);
	}	
	
	public bool DrawSpriteRotated(ID id, Vector3 pos, float radius, float rotation)
	{
		return AddSpriteRotated(pos.x, pos.y, pos.z, radius, rotation, ref uvRect[(int)id]);
	}	
	
	//by simple index

	public bool DrawSprite(int index, float x1, float y1, float x2, float y2, float z)
	{
		return AddSprite(x1, y1, x2, y2, z, ref uvRect[index]);
	}	
	
	public bool DrawSpriteRotated(int index, float x, float y, float z, float radius, float rotation)
	{
		return AddSpriteRotated(x, y, z, radius, rotation, ref uvRect[index]);
	}	
	
	public bool DrawSprite(int index, float x1, float y1, float x2, float y2)
	{
		return AddSprite(x1, y1, x2, y2, defZ, ref uvRect[index]);
	}	
	
	public bool DrawSpriteRotated(int index, float x, float y, float radius, float rotation)
	{
		return AddSpriteRotated(x, y, defZ, radius, rotation, ref uvRect[index]);
	}	
	
	public bool DrawSpriteRotated(int index, Vector3 pos, float radius, float rotation)
	{
		return AddSpriteRotated(pos.x, pos.y, pos.z, radius, rotation, ref uvRect[index]);
	}	
	
}
