/*
 * Stores 26 Rect entries in a static table indexed by ID and hands the chosen one to the inherited
 * AddSprite or AddSpriteRotated on each draw call. The table is written once, by the first
 * constructor to run, and every instance reads the same entries afterwards. PadRect changes that
 * table in place, so a padded entry affects all instances from then on. GetAtlasRect and
 * FindIDFromName let other code look up entries by ID, index or name.
 */
using System;
using UnityEngine;



public class uigamescreen : SpriteRender 
{    
    /// <summary>
    /// Depth for overloads with no z; left at 0 when the parameterless constructor is used.
    /// </summary>
    private float defZ;
	public uigamescreen(float defaultZ)
	{
	 	defZ = defaultZ;
        InitializeUVRect();
	}
	
	public uigamescreen()
	{
        InitializeUVRect();
	}

	/// <summary>
	/// Each value is the slot of its rect in uvRect, so 0 to 25 are drawable; None is 26, equal to
	/// Length, and indexing with it throws.
	/// </summary>
	public enum ID
	{
		TOP_RIGHT_BKG_ALT = 0,
		TOP_LEFT_MENU_NORMAL = 1,
		TOP_LEFT_MENU_PUSHED = 2,
		TOP_RIGHT_ARROW_DOWN_REGULAR = 3,
		TOP_RIGHT_ARROW_DOWN_PUSH = 4,
		TOP_RIGHT_ARROW_DOWN_HIGHLIGHT = 5,
		TOP_RIGHT_ARROW_UP_REGULAR = 6,
		TOP_RIGHT_ARROW_UP_PUSH = 7,
		TOP_RIGHT_ARROW_UP_HIGHLIGHT = 8,
		TOP_RIGHT_EGG = 9,
		TOP_RIGHT_EGG_YELLOW = 10,
		WAVE_CRAB = 11,
		WAVE_SHRIMP = 12,
		WAVE_LOBSTER = 13,
		TOP_LEFT_CART_NORMAL = 14,
		WAVES_OVERLAY_LEFT = 15,
		WAVES_OVERLAY_RIGHT = 16,
		BTN_SPEEDCONTROL1X_NORMAL = 17,
		BTN_SPEEDCONTROL1X_HOVER = 18,
		BTN_SPEEDCONTROL1X_PRESS = 19,
		BTN_SPEEDCONTROL2X_NORMAL = 20,
		BTN_SPEEDCONTROL2X_PRESS = 21,
		BTN_SPEEDCONTROL2X_HOVER = 22,
		BTN_SPEEDCONTROL4X_NORMAL = 23,
		BTN_SPEEDCONTROL4X_PRESS = 24,
		BTN_SPEEDCONTROL4X_HOVER = 25,
		None
	}

	
 	/// <summary>
 	/// One table for all instances; its size must exceed the highest real ID value.
 	/// </summary>
 	private static Rect[] uvRect = new Rect[26];
    /// <summary>
    /// Static, so the fill below happens once per process whatever the number of instances.
    /// </summary>
    private static bool initRect = false;

   
 private void InitializeUVRect()
    {
        // Returning here keeps any PadRect changes made after the first construction.
        if (initRect)
            return;
        initRect = true;
		
		//left, top, right, bottom
		uvRect[(int)ID.TOP_RIGHT_BKG_ALT] = new Rect(0.0000000f, 0.0000000f, 0.4882813f, 0.8251953f);
		uvRect[(int)ID.TOP_LEFT_MENU_NORMAL] = new Rect(0.4912109f, 0.0000000f, 0.6630859f, 0.2500000f);
		uvRect[(int)ID.TOP_LEFT_MENU_PUSHED] = new Rect(0.6660156f, 0.0000000f, 0.8378906f, 0.2500000f);
		uvRect[(int)ID.TOP_RIGHT_ARROW_DOWN_REGULAR] = new Rect(0.4912109f, 0.7216797f, 0.6035156f, 0.8339844f);
		uvRect[(int)ID.TOP_RIGHT_ARROW_DOWN_PUSH] = new Rect(0.4912109f, 0.8369141f, 0.6035156f, 0.9492188f);
		uvRect[(int)ID.TOP_RIGHT_ARROW_DOWN_HIGHLIGHT] = new Rect(0.6240234f, 0.5878906f, 0.7363281f, 0.7001953f);
		uvRect[(int)ID.TOP_RIGHT_ARROW_UP_REGULAR] = new Rect(0.7392578f, 0.5878906f, 0.8515625f, 0.7001953f);
		uvRect[(int)ID.TOP_RIGHT_ARROW_UP_PUSH] = new Rect(0.8544922f, 0.5878906f, 0.9667969f, 0.7001953f);
		uvRect[(int)ID.TOP_RIGHT_ARROW_UP_HIGHLIGHT] = new Rect(0.6240234f, 0.7031250f, 0.7363281f, 0.8154297f);
		uvRect[(int)ID.TOP_RIGHT_EGG] = new Rect(0.0000000f, 0.9716797f, 0.0244141f, 0.9960938f);
		uvRect[(int)ID.TOP_RIGHT_EGG_YELLOW] = new Rect(0.0273438f, 0.9716797f, 0.0517578f, 0.9960938f);
		uvRect[(int)ID.WAVE_CRAB] = new Rect(0.8408203f, 0.1435547f, 0.9287109f, 0.2226563f);
		uvRect[(int)ID.WAVE_SHRIMP] = new Rect(0.6240234f, 0.8183594f, 0.7119141f, 0.8974609f);
		uvRect[(int)ID.WAVE_LOBSTER] = new Rect(0.6240234f, 0.9003906f, 0.7119141f, 0.9794922f);
		uvRect[(int)ID.TOP_LEFT_CART_NORMAL] = new Rect(0.4912109f, 0.2529297f, 0.6787109f, 0.4414063f);
		uvRect[(int)ID.WAVES_OVERLAY_LEFT] = new Rect(0.4912109f, 0.5878906f, 0.6210938f, 0.7187500f);
		uvRect[(int)ID.WAVES_OVERLAY_RIGHT] = new Rect(0.4335938f, 0.8281250f, 0.4697266f, 0.9589844f);
		uvRect[(int)ID.BTN_SPEEDCONTROL1X_NORMAL] = new Rect(0.0000000f, 0.8281250f, 0.1416016f, 0.9687500f);
		uvRect[(int)ID.BTN_SPEEDCONTROL1X_HOVER] = new Rect(0.1445313f, 0.8281250f, 0.2861328f, 0.9687500f);
		uvRect[(int)ID.BTN_SPEEDCONTROL1X_PRESS] = new Rect(0.2890625f, 0.8281250f, 0.4306641f, 0.9687500f);
		uvRect[(int)ID.BTN_SPEEDCONTROL2X_NORMAL] = new Rect(0.8408203f, 0.0000000f, 0.9824219f, 0.1406250f);
		uvRect[(int)ID.BTN_SPEEDCONTROL2X_PRESS] = new Rect(0.6816406f, 0.2529297f, 0.8232422f, 0.3935547f);
		uvRect[(int)ID.BTN_SPEEDCONTROL2X_HOVER] = new Rect(0.8261719f, 0.2529297f, 0.9677734f, 0.3935547f);
		uvRect[(int)ID.BTN_SPEEDCONTROL4X_NORMAL] = new Rect(0.4912109f, 0.4443359f, 0.6328125f, 0.5849609f);
		uvRect[(int)ID.BTN_SPEEDCONTROL4X_PRESS] = new Rect(0.6357422f, 0.4443359f, 0.7773438f, 0.5849609f);
		uvRect[(int)ID.BTN_SPEEDCONTROL4X_HOVER] = new Rect(0.7802734f, 0.4443359f, 0.9218750f, 0.5849609f);
    }
	
	// for scene management
	public static int Length
	{
		// Returns 26, the table size, which is why FindIDFromName never tries None.
		get { return uvRect.Length; }
	}
	
	/// <summary>
	/// Each side moves outward: xMin and yMin drop, xMax and yMax rise, so with x = 0.01 the width
	/// grows by 0.02. Changes persist in the shared table and accumulate over calls; padding before
	/// any construction is lost when the first constructor overwrites every entry.
	/// </summary>
	public static void PadRect(ID id, float x, float y)
	{
		uvRect[(int)id].xMin -= x;
		uvRect[(int)id].xMax += x;
		uvRect[(int)id].yMin -= y;
		uvRect[(int)id].yMax += y;		
	}
	
	/// <summary>
	/// Gives a copy of the entry; called before any instance exists, it returns a default Rect.
	/// </summary>
	public static Rect GetAtlasRect(ID id)
	{
		return uvRect[(int)id];
	}

	public Rect GetAtlasRect(int index)
	{
		return uvRect[index];
	}
	
	/// <summary>
	/// Lower-cases both sides, so "wave_crab" or "WAVE_Crab" both find WAVE_CRAB (11); an unmatched
	/// name returns None, and a null name throws at name.ToLower().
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
		// Passing by ref avoids copying the Rect, and any write by the base class reaches the
		// shared entry.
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
		// Takes depth from pos.z, so defZ plays no part here.
		return AddSpriteRotated(pos.x, pos.y, pos.z, radius, rotation, ref uvRect[(int)id]);
	}	
	
	//by simple index

	public bool DrawSprite(int index, float x1, float y1, float x2, float y2, float z)
	{
		// Raw index overloads do no check of their own; indexes outside 0 to 25 throw
		// IndexOutOfRangeException.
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
