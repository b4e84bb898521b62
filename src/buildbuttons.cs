/*
 * Maps each button state listed in ID to a UV rectangle in one texture atlas and passes draw
 * requests to the SpriteRender base with that rectangle. The rectangles sit in a static array that
 * the first constructed instance fills, so all instances and the static GetAtlasRect and PadRect
 * share one table. Build an instance before any static lookup or padding, because the first
 * constructor overwrites every entry. Enum ordinals are the array indices, so the order of ID must
 * match the fill order in InitializeUVRect.
 */
using UnityEngine;
public class buildbuttons : SpriteRender
{
	/// <summary>
	/// Depth for the DrawSprite and DrawSpriteRotated overloads that take no z; it stays 0 with the
	/// parameterless constructor, and the Vector3 overloads use pos.z instead.
	/// </summary>
	private float defZ = 0.0f; // z is always fixed for buttons.
	
	public buildbuttons(float defaultZ)
	{
		defZ = defaultZ;	
		InitializeUVRect();
	}
	public buildbuttons()
	{
		InitializeUVRect();
	}

	/// <summary>
	/// Each ordinal is its uvRect index, so CONTROL_UI_STAR_HIGHLIGHT reads entry 4. None equals
	/// the array length, 12, so passing it to a draw, pad or lookup method runs past the end and
	/// throws IndexOutOfRangeException.
	/// </summary>
	public enum ID
	{
		CONTROL_UI_STAR_NORMAL,
		CONTROL_UI_INK_NORMAL,
		CONTROL_UI_INK_HIGHLIGHT,
		CONTROL_UI_INK_PUSHED,
		CONTROL_UI_STAR_HIGHLIGHT,
		CONTROL_UI_STAR_PUSHED,
		CONTROL_UI_SELL_NORMAL,
		CONTROL_UI_SELL_HIGHLIGHT,
		CONTROL_UI_SELL_PUSHED,
		CONTROL_UI_UPGRADE_NORMAL,
		CONTROL_UI_UPGRADE_HIGHLIGHT,
		CONTROL_UI_UPGRADE_PUSHED,
		
		None
	}
	
	static private Rect[] uvRect = new Rect[12];
	/// <summary>
	/// Set by the first constructor so later instances keep the table, including any padding done
	/// since.
	/// </summary>
	static bool initRect=false;

	void InitializeUVRect()
	{

		if(initRect)
		{
			return;
		}
		initRect = true;
		
		
		uvRect[0]= new Rect(0.0000000f,0.0000000f,0.1796875f,0.2949219f); //CONTROL_UI_STAR_NORMAL
		uvRect[1]= new Rect(0.1826172f,0.0000000f,0.3671875f,0.2792969f); //CONTROL_UI_INK_NORMAL
		uvRect[2]= new Rect(0.1826172f,0.2851563f,0.3671875f,0.5644531f); //CONTROL_UI_INK_HIGHLIGHT
		uvRect[3]= new Rect(0.1826172f,0.5703125f,0.3671875f,0.8496094f); //CONTROL_UI_INK_PUSHED
		uvRect[4]= new Rect(0.0000000f,0.3007813f,0.1796875f,0.5957031f); //CONTROL_UI_STAR_HIGHLIGHT
		uvRect[5]= new Rect(0.0000000f,0.6015625f,0.1796875f,0.8964844f); //CONTROL_UI_STAR_PUSHED
		uvRect[6]= new Rect(0.3701172f,0.0000000f,0.5283203f,0.2421875f); //CONTROL_UI_SELL_NORMAL
		uvRect[7]= new Rect(0.3701172f,0.2480469f,0.5283203f,0.4902344f); //CONTROL_UI_SELL_HIGHLIGHT
		uvRect[8]= new Rect(0.3701172f,0.4960938f,0.5283203f,0.7382813f); //CONTROL_UI_SELL_PUSHED
		uvRect[9]= new Rect(0.5312500f,0.0000000f,0.6718750f,0.2636719f); //CONTROL_UI_UPGRADE_NORMAL
		uvRect[10]= new Rect(0.6748047f,0.0000000f,0.8154297f,0.2636719f); //CONTROL_UI_UPGRADE_HIGHLIGHT
		uvRect[11]= new Rect(0.8183594f,0.0000000f,0.9589844f,0.2636719f); //CONTROL_UI_UPGRADE_PUSHED
	}
	
	public static int Length
	{
		get
		{
			return uvRect.Length;
		}
	}


	/// <summary>
	/// Grows the shared rectangle by x on each side and by y above and below; setting xMin on a
	/// Unity Rect keeps xMax, so the width rises by 2x. Padding entry 0 by 0.01 moves xMin from 0
	/// to -0.01 and xMax from 0.1796875 to 0.1896875. The change reaches every instance, repeated
	/// calls add up, and negative values shrink the rectangle.
	/// </summary>
	static public void PadRect(ID id, float x, float y)
	{
		uvRect[(int)id].xMin -= x;
		uvRect[(int)id].xMax += x;
		uvRect[(int)id].yMin -= y;
		uvRect[(int)id].yMax += y;
	}
	static public Rect GetAtlasRect(ID id)
	{
		return uvRect[(int)id];
	}
	
	public Rect GetAtlasRect(int index)
	{
		return uvRect[index];
	}

	/// <summary>
	/// Compares lower-cased enum names with the lower-cased argument for indices 0 to Length - 1,
	/// so "control_ui_sell_pushed" gives CONTROL_UI_SELL_PUSHED. Any name that does not match gives
	/// None, and a null name throws.
	/// </summary>
	static public ID FindIDFromName(string name)
	{
		for(int i=0;i<Length;i++)
		{
			ID id = (ID) i;
			if(id.ToString().ToLower() == name.ToLower())
			{
				return id;
			}
		}
		return ID.None;
	}
	


	
	/// <summary>
	/// Passes the atlas entry by ref, so AddSprite gets the array element itself rather than a
	/// copy. The bool is whatever AddSprite returns.
	/// </summary>
	public bool DrawSprite(ID id, float x1, float y1, float x2, float y2, float z)
	{
		return AddSprite(x1, y1, x2, y2, z,ref uvRect[(int)id]);
	}

	public bool DrawSprite(ID id, float x1, float y1, float x2, float y2)
	{
		return AddSprite(x1, y1, x2, y2, defZ,ref uvRect[(int)id]);
	}
	
	public bool DrawSpriteRotated(ID id, float x, float y, float z, float radius, float rotation)
	{
		return AddSpriteRotated(x,y,z,radius,rotation,ref uvRect[(int)id]);
	}
	
	public bool DrawSpriteRotated(ID id, float x, float y, float radius, float rotation)
	{
		return AddSpriteRotated(x,y,defZ,radius,rotation,ref uvRect[(int)id]);
	}
	public bool DrawSpriteRotated(ID id, Vector3 pos, float radius, float rotation)
	{
		return AddSpriteRotated(pos.x,pos.y,pos.z,radius,rotation,ref uvRect[(int)id]);
	}
	/// <summary>
	/// The int overloads skip the enum; 0 to Length - 1 are valid and other values throw.
	/// </summary>
	public bool DrawSprite(int index, float x1, float y1, float x2, float y2, float z)
	{
		return AddSprite(x1, y1, x2, y2, z,ref uvRect[index]);
	}
	
	public bool DrawSpriteRotated(int index, float x, float y, float z, float radius, float rotation)
	{
		return AddSpriteRotated(x,y,z,radius,rotation,ref uvRect[index]);
	}
	
	public bool DrawSprite(int index, float x1, float y1, float x2, float y2)
	{
		return AddSprite(x1, y1, x2, y2, defZ,ref uvRect[index]);
	}
	
	public bool DrawSpriteRotated(int index, float x, float y, float radius, float rotation)
	{
		return AddSpriteRotated(x,y,defZ,radius,rotation,ref uvRect[index]);
	}
	public bool DrawSpriteRotated(int index, Vector3 pos, float radius, float rotation)
	{
		return AddSpriteRotated(pos.x,pos.y,pos.z,radius,rotation,ref uvRect[index]);
	}
	
	
}
