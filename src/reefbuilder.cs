/*
 * Keeps one static table that maps each ID value to a fixed Rect, shared by every instance. Each
 * draw call passes the chosen entry to the inherited AddSprite or AddSpriteRotated. The first
 * constructor call fills the table; later calls leave it as it is. PadRect, GetAtlasRect and
 * FindIDFromName read or change that same table, so padding reaches every instance and every later
 * draw.
 */
using System;
using UnityEngine;



public class reefbuilder : SpriteRender 
{    
    /// <summary>
    /// Depth for the overloads that take no z; the parameterless constructor never sets it, so it
    /// stays 0 there.
    /// </summary>
    private float defZ;
	public reefbuilder(float defaultZ)
	{
	 	defZ = defaultZ;
        InitializeUVRect();
	}
	
	public reefbuilder()
	{
        InitializeUVRect();
	}

	/// <summary>
	/// Values double as indexes into uvRect: 0 to 33 each have an entry, while None, at 34, equals
	/// Length and has none. A new ID needs a larger array and its own assignment in
	/// InitializeUVRect.
	/// </summary>
	public enum ID
	{
		BTN_OVERLAY_WOODTRIM = 0,
		BTN_CLOSE_OVER = 1,
		BTN_CRAB_PUSH = 2,
		BTN_CRAB_REG = 3,
		BTN_DECOR_OVER = 4,
		BTN_DECOR_PUSH = 5,
		BTN_DECOR_REG = 6,
		BTN_EXTRAS_OVER = 7,
		BTN_EXTRAS_PUSH = 8,
		BTN_EXTRAS_REG = 9,
		BTN_FISH_OVER = 10,
		BTN_FISH_PUSH = 11,
		BTN_CLOSE_PRESS = 12,
		BTN_FISH_REG = 13,
		BTN_INVERT_OVER = 14,
		BTN_INVERT_PUSH = 15,
		BTN_INVERT_REG = 16,
		BUTTON_BKG = 17,
		BTN_OVERLAY_BKG = 18,
		BTN_ROTATE_LEFT_OVER = 19,
		BTN_ROTATE_LEFT_PUSH = 20,
		BTN_ROTATE_LEFT_REG = 21,
		BTN_ROTATE_RIGHT_OVER = 22,
		BTN_CLOSE_REG = 23,
		BTN_ROTATE_RIGHT_PUSH = 24,
		BTN_ROTATE_RIGHT_REG = 25,
		BTN_SELL_OVER = 26,
		BTN_SELL_PUSH = 27,
		BTN_SELL_REG = 28,
		BKG_PANEL = 29,
		BTN_CORALS_OVER = 30,
		BTN_CORALS_PUSH = 31,
		BTN_CORALS_REG = 32,
		BTN_CRAB_OVER = 33,
		None
	}

	
 	/// <summary>
 	/// Static, so one table serves every instance; its 34 slots hold ID values 0 to 33.
 	/// </summary>
 	private static Rect[] uvRect = new Rect[34];
    /// <summary>
    /// Static guard that makes the fill run once for the whole process, not once per instance.
    /// </summary>
    private static bool initRect = false;

   
 private void InitializeUVRect()
    {
        // Every construction after the first returns here, so entries changed by PadRect are not
        // reset.
        if (initRect)
            return;
        initRect = true;
		
		//left, top, right, bottom
		uvRect[(int)ID.BTN_OVERLAY_WOODTRIM] = new Rect(0.0000000f, 0.6992188f, 0.1733398f, 0.9033203f);
		uvRect[(int)ID.BTN_CLOSE_OVER] = new Rect(0.7426758f, 0.0000000f, 0.7973633f, 0.1005859f);
		uvRect[(int)ID.BTN_CRAB_PUSH] = new Rect(0.4121094f, 0.1201172f, 0.5004883f, 0.2714844f);
		uvRect[(int)ID.BTN_CRAB_REG] = new Rect(0.4121094f, 0.2744141f, 0.5004883f, 0.4257813f);
		uvRect[(int)ID.BTN_DECOR_OVER] = new Rect(0.5888672f, 0.1201172f, 0.6743164f, 0.2724609f);
		uvRect[(int)ID.BTN_DECOR_PUSH] = new Rect(0.5019531f, 0.4306641f, 0.5874023f, 0.5830078f);
		uvRect[(int)ID.BTN_DECOR_REG] = new Rect(0.5019531f, 0.2753906f, 0.5874023f, 0.4277344f);
		uvRect[(int)ID.BTN_EXTRAS_OVER] = new Rect(0.5019531f, 0.1201172f, 0.5874023f, 0.2724609f);
		uvRect[(int)ID.BTN_EXTRAS_PUSH] = new Rect(0.5019531f, 0.5859375f, 0.5874023f, 0.7382813f);
		uvRect[(int)ID.BTN_EXTRAS_REG] = new Rect(0.5019531f, 0.7412109f, 0.5874023f, 0.8935547f);
		uvRect[(int)ID.BTN_FISH_OVER] = new Rect(0.4121094f, 0.4287109f, 0.4970703f, 0.5830078f);
		uvRect[(int)ID.BTN_FISH_PUSH] = new Rect(0.4121094f, 0.5859375f, 0.4970703f, 0.7402344f);
		uvRect[(int)ID.BTN_CLOSE_PRESS] = new Rect(0.8549805f, 0.0000000f, 0.9096680f, 0.1005859f);
		uvRect[(int)ID.BTN_FISH_REG] = new Rect(0.4121094f, 0.7431641f, 0.4970703f, 0.8974609f);
		uvRect[(int)ID.BTN_INVERT_OVER] = new Rect(0.8476563f, 0.1201172f, 0.9321289f, 0.2695313f);
		uvRect[(int)ID.BTN_INVERT_PUSH] = new Rect(0.7617188f, 0.1201172f, 0.8461914f, 0.2695313f);
		uvRect[(int)ID.BTN_INVERT_REG] = new Rect(0.6757813f, 0.1201172f, 0.7602539f, 0.2695313f);
		uvRect[(int)ID.BUTTON_BKG] = new Rect(0.4121094f, 0.0000000f, 0.6074219f, 0.1171875f);
		uvRect[(int)ID.BTN_OVERLAY_BKG] = new Rect(0.2504883f, 0.0000000f, 0.4106445f, 0.3251953f);
		uvRect[(int)ID.BTN_ROTATE_LEFT_OVER] = new Rect(0.3447266f, 0.3281250f, 0.4101563f, 0.4423828f);
		uvRect[(int)ID.BTN_ROTATE_LEFT_PUSH] = new Rect(0.3447266f, 0.4824219f, 0.4101563f, 0.5966797f);
		uvRect[(int)ID.BTN_ROTATE_LEFT_REG] = new Rect(0.3447266f, 0.6367188f, 0.4101563f, 0.7509766f);
		uvRect[(int)ID.BTN_ROTATE_RIGHT_OVER] = new Rect(0.3403320f, 0.7910156f, 0.4057617f, 0.9052734f);
		uvRect[(int)ID.BTN_CLOSE_REG] = new Rect(0.7988281f, 0.0000000f, 0.8535156f, 0.1005859f);
		uvRect[(int)ID.BTN_ROTATE_RIGHT_PUSH] = new Rect(0.6088867f, 0.0000000f, 0.6743164f, 0.1142578f);
		uvRect[(int)ID.BTN_ROTATE_RIGHT_REG] = new Rect(0.6757813f, 0.0000000f, 0.7412109f, 0.1142578f);
		uvRect[(int)ID.BTN_SELL_OVER] = new Rect(0.1748047f, 0.6992188f, 0.2475586f, 0.8447266f);
		uvRect[(int)ID.BTN_SELL_PUSH] = new Rect(0.1748047f, 0.8476563f, 0.2475586f, 0.9931641f);
		uvRect[(int)ID.BTN_SELL_REG] = new Rect(0.5888672f, 0.2753906f, 0.6616211f, 0.4208984f);
		uvRect[(int)ID.BKG_PANEL] = new Rect(0.0000000f, 0.0000000f, 0.2490234f, 0.6962891f);
		uvRect[(int)ID.BTN_CORALS_OVER] = new Rect(0.2504883f, 0.6367188f, 0.3432617f, 0.7880859f);
		uvRect[(int)ID.BTN_CORALS_PUSH] = new Rect(0.2504883f, 0.4824219f, 0.3432617f, 0.6337891f);
		uvRect[(int)ID.BTN_CORALS_REG] = new Rect(0.2504883f, 0.3281250f, 0.3432617f, 0.4794922f);
		uvRect[(int)ID.BTN_CRAB_OVER] = new Rect(0.2504883f, 0.7910156f, 0.3388672f, 0.9423828f);
    }
	
	// for scene management
	public static int Length
	{
		// Gives 34, the table size, one fewer than the enum members because None has no slot;
		// FindIDFromName stops at this bound.
		get { return uvRect.Length; }
	}
	
	/// <summary>
	/// Pushes xMin and yMin down and xMax and yMax up, so the width grows by 2x and the height by
	/// 2y; with x = 0.001 the width rises by 0.002. Changes stay in the shared table, add up over
	/// repeated calls and reach every instance. Call it only after an instance exists, because the
	/// first construction overwrites every entry.
	/// </summary>
	public static void PadRect(ID id, float x, float y)
	{
		uvRect[(int)id].xMin -= x;
		uvRect[(int)id].xMax += x;
		uvRect[(int)id].yMin -= y;
		uvRect[(int)id].yMax += y;		
	}
	
	/// <summary>
	/// Rect is a struct, so the caller gets a copy and changing it leaves the table alone.
	/// </summary>
	public static Rect GetAtlasRect(ID id)
	{
		return uvRect[(int)id];
	}

	/// <summary>
	/// An index outside 0 to 33, including (int)ID.None, throws IndexOutOfRangeException.
	/// </summary>
	public Rect GetAtlasRect(int index)
	{
		return uvRect[index];
	}
	
	/// <summary>
	/// Compares lower-cased names, so "btn_sell_reg" finds BTN_SELL_REG (28). A name with no match
	/// returns None, and a null name throws at name.ToLower().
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
		// The entry goes by ref, so it is not copied for the call, and any write the base class
		// makes to it lands in the shared table.
		return AddSprite(x1, y1, x2, y2, z, ref uvRect[(int)id]);
	}	

	public bool DrawSprite(ID id, float x1, float y1, float x2, float y2)
	{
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
		// Index overloads skip the enum, so a bad index throws before AddSprite is reached.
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
