/*
 * Gives eight thumbnail sprites, TURTLE1 to TURTLE8, UV rectangles in an atlas and draws them
 * through SpriteRender. The table is static and filled once by the first constructor. Its numbers
 * match levelthumbnail1's, but it is a separate array, so padding here does not touch that class.
 * Call order and indexing rules are the same: build an instance first, and use ordinals 0 to 7.
 */
using UnityEngine;
public class levelthumbnail2 : SpriteRender
{
	/// <summary>
	/// z for the overloads that take none; 0 unless the float constructor sets it.
	/// </summary>
	private float defZ = 0.0f; // z is always fixed for buttons.
	
	public levelthumbnail2(float defaultZ)
	{
		defZ = defaultZ;	
		InitializeUVRect();
	}
	public levelthumbnail2()
	{
		InitializeUVRect();
	}

	/// <summary>
	/// Ordinal is the uvRect index; None, at 8, is past the end and throws if passed to any method
	/// that indexes.
	/// </summary>
	public enum ID
	{
		TURTLE1,
		TURTLE2,
		TURTLE3,
		TURTLE4,
		TURTLE5,
		TURTLE6,
		TURTLE7,
		TURTLE8,
		
		None
	}
	
	static private Rect[] uvRect = new Rect[8];
	static bool initRect=false;

	/// <summary>
	/// Returns at once after the first call, so later constructors keep any padding already
	/// applied.
	/// </summary>
	void InitializeUVRect()
	{

		if(initRect)
		{
			return;
		}
		initRect = true;
		
		
		uvRect[0]= new Rect(0.0000000f,0.0000000f,0.2500000f,0.2500000f); //TURTLE1
		uvRect[1]= new Rect(0.2529297f,0.0000000f,0.5029297f,0.2500000f); //TURTLE2
		uvRect[2]= new Rect(0.5058594f,0.0000000f,0.7558594f,0.2500000f); //TURTLE3
		uvRect[3]= new Rect(0.0000000f,0.2529297f,0.2500000f,0.5029297f); //TURTLE4
		uvRect[4]= new Rect(0.0000000f,0.5058594f,0.2500000f,0.7558594f); //TURTLE5
		uvRect[5]= new Rect(0.2529297f,0.2529297f,0.5029297f,0.5029297f); //TURTLE6
		uvRect[6]= new Rect(0.5058594f,0.2529297f,0.7558594f,0.5029297f); //TURTLE7
		uvRect[7]= new Rect(0.2529297f,0.5058594f,0.5029297f,0.7558594f); //TURTLE8
	}
	
	public static int Length
	{
		get
		{
			return uvRect.Length;
		}
	}


	/// <summary>
	/// Widens each side by x and each of top and bottom by y on the shared entry; a negative value
	/// shrinks it, and the edit lasts for all instances.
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
	/// "turtle5" or "TURTLE5" both return TURTLE5, since both sides are lower-cased; an unknown
	/// name gives None and null throws.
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
	/// AddSprite gets the array element by ref; its bool result is returned unchanged.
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
	/// <summary>
	/// Takes z from pos rather than defZ.
	/// </summary>
	public bool DrawSpriteRotated(int index, Vector3 pos, float radius, float rotation)
	{
		return AddSpriteRotated(pos.x,pos.y,pos.z,radius,rotation,ref uvRect[index]);
	}
	
	
}
