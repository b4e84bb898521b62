/*
 * Keeps one static table of 44 texture-coordinate rects, indexed by the ID enum, and draws an icon
 * by handing the chosen rect to the inherited AddSprite or AddSpriteRotated. The first constructor
 * call of any instance fills the shared table, and a static flag makes later constructions skip
 * that step, so every instance and every static lookup reads the same entries. Callers name an
 * icon either by ID or by raw int index. Overloads without a z use the depth given at
 * construction. PadRect edits the shared entries in place, so its effect reaches every instance
 * and adds up across calls.
 */
using UnityEngine;

public class metagameicons : SpriteRender {
	/// <summary>
	/// Depth used by the DrawSprite and DrawSpriteRotated overloads that take no z; the
	/// parameterless constructor leaves it at 0.
	/// </summary>
	private float defZ;
	
	/// <summary>
	/// Both constructors call InitializeUVRect, which fills the table only on the first
	/// construction; later ones return at once.
	/// </summary>
	public metagameicons(float defaultZ){ defZ = defaultZ; InitializeUVRect();}
	public metagameicons(){ InitializeUVRect(); }
	
	/// <summary>
	/// Shared by all instances and the static members; slot i holds the rect for ID i, so the 44
	/// slots cover COLLECT_STARFISH (0) through COLLECT_CUTLASS_EMPTY (43), and ID.None (44) has no
	/// slot. Until an instance is constructed, every slot is an all-zero Rect.
	/// </summary>
	private static Rect[] uvRect = new Rect[44];
	
	/// <summary>
	/// Set on the first InitializeUVRect call so the table is written once; it is never reset, so
	/// padding applied after that is not undone by later constructions.
	/// </summary>
	private static bool initRect = false;
	
	void InitializeUVRect() 
	{
		if(initRect) return;
		initRect = true;
		// Each ID from 0 to 43 gets exactly one entry below. A new ID needs both a larger array
		// and a line here, or its slot stays zero or lies outside the array.
		uvRect[(int)ID.COLLECT_STARFISH] = new Rect(0.5556641f, 0, 0.6416016f, 0.1757813f);
		uvRect[(int)ID.COLLECT_STARFISH_2] = new Rect(0.6445313f, 0, 0.7304688f, 0.1757813f);
		uvRect[(int)ID.COLLECT_STARFISH_3] = new Rect(0.7333984f, 0, 0.8193359f, 0.1757813f);
		uvRect[(int)ID.COLLECT_STARFISH_4] = new Rect(0.8222656f, 0, 0.9082031f, 0.1757813f);
		uvRect[(int)ID.COLLECT_STARFISH_5] = new Rect(0.9111328f, 0, 0.9970703f, 0.1757813f);
		uvRect[(int)ID.COLLECT_STARFISH_6] = new Rect(0.8222656f, 0.1816406f, 0.9082031f, 0.3574219f);
		uvRect[(int)ID.COLLECT_STARFISH_EMPTY] = new Rect(0.5556641f, 0.1816406f, 0.6416016f, 0.3574219f);
		uvRect[(int)ID.COLLECT_KEY] = new Rect(0, 0.1660156f, 0.09863281f, 0.3261719f);
		uvRect[(int)ID.COLLECT_KEY_EMPTY] = new Rect(0, 0, 0.09863281f, 0.1601563f);
		uvRect[(int)ID.COLLECT_ANCIENTJAR] = new Rect(0.5556641f, 0.3632813f, 0.6416016f, 0.5390625f);
		uvRect[(int)ID.COLLECT_ANCIENTJAR_EMPTY] = new Rect(0.5556641f, 0.5449219f, 0.6416016f, 0.7207031f);
		uvRect[(int)ID.COLLECT_ANCIENTJAR_2] = new Rect(0.1923828f, 0.1816406f, 0.2802734f, 0.3574219f);
		uvRect[(int)ID.COLLECT_ANCIENTJAR_2_EMPTY] = new Rect(0.1923828f, 0.3632813f, 0.2802734f, 0.5390625f);
		uvRect[(int)ID.COLLECT_STATUE] = new Rect(0.1923828f, 0.5449219f, 0.2802734f, 0.7207031f);
		uvRect[(int)ID.COLLECT_STATUE_EMPTY] = new Rect(0.1923828f, 0.7265625f, 0.2802734f, 0.9023438f);
		uvRect[(int)ID.COLLECT_CRYSTAL] = new Rect(0.5556641f, 0.7265625f, 0.6416016f, 0.9023438f);
		uvRect[(int)ID.COLLECT_CRYSTAL_EMPTY] = new Rect(0.6445313f, 0.1816406f, 0.7304688f, 0.3574219f);
		uvRect[(int)ID.COLLECT_PIRATEFLAG] = new Rect(0.9111328f, 0.1816406f, 0.9970703f, 0.3574219f);
		uvRect[(int)ID.COLLECT_PIRATEFLAG_EMPTY] = new Rect(0.7333984f, 0.1816406f, 0.8193359f, 0.3574219f);
		uvRect[(int)ID.COLLECT_SHIPINBOTTLE_1] = new Rect(0.2832031f, 0.7265625f, 0.3710938f, 0.9023438f);
		uvRect[(int)ID.COLLECT_SHIPINBOTTLE_1_EMPTY] = new Rect(0.3740234f, 0, 0.4619141f, 0.1757813f);
		uvRect[(int)ID.COLLECT_SHIPINBOTTLE_2] = new Rect(0.3740234f, 0.1816406f, 0.4619141f, 0.3574219f);
		uvRect[(int)ID.COLLECT_SHIPINBOTTLE_2_EMPTY] = new Rect(0.2832031f, 0.3632813f, 0.3710938f, 0.5390625f);
		uvRect[(int)ID.COLLECT_SHIPINBOTTLE_3] = new Rect(0.3740234f, 0.5449219f, 0.4619141f, 0.7207031f);
		uvRect[(int)ID.COLLECT_SHIPINBOTTLE_3_EMPTY] = new Rect(0.3740234f, 0.7265625f, 0.4619141f, 0.9023438f);
		uvRect[(int)ID.COLLECT_SHIPINBOTTLE_4] = new Rect(0.4648438f, 0, 0.5527344f, 0.1757813f);
		uvRect[(int)ID.COLLECT_SHIPINBOTTLE_4_EMPTY] = new Rect(0.4648438f, 0.1816406f, 0.5527344f, 0.3574219f);
		uvRect[(int)ID.COLLECT_SHIPINBOTTLE_5] = new Rect(0.1015625f, 0.3632813f, 0.1894531f, 0.5390625f);
		uvRect[(int)ID.COLLECT_SHIPINBOTTLE_5_EMPTY] = new Rect(0.4648438f, 0.3632813f, 0.5527344f, 0.5390625f);
		uvRect[(int)ID.COLLECT_NONE] = new Rect(0.6445313f, 0.3632813f, 0.71875f, 0.5117188f);
		uvRect[(int)ID.COLLECT_COWRY_1] = new Rect(0.4648438f, 0.5449219f, 0.5527344f, 0.7207031f);
		uvRect[(int)ID.COLLECT_COWRY_1_EMPTY] = new Rect(0.4648438f, 0.7265625f, 0.5527344f, 0.9023438f);
		uvRect[(int)ID.COLLECT_COWRY_2] = new Rect(0, 0.3320313f, 0.08789063f, 0.5078125f);
		uvRect[(int)ID.COLLECT_COWRY_2_EMPTY] = new Rect(0, 0.5136719f, 0.08789063f, 0.6894531f);
		uvRect[(int)ID.COLLECT_HERMIT_1] = new Rect(0, 0.6953125f, 0.08789063f, 0.8710938f);
		uvRect[(int)ID.COLLECT_HERMIT_1_EMPTY] = new Rect(0.1015625f, 0, 0.1894531f, 0.1757813f);
		uvRect[(int)ID.COLLECT_HERMIT_2] = new Rect(0.1015625f, 0.1816406f, 0.1894531f, 0.3574219f);
		uvRect[(int)ID.COLLECT_HERMIT_2_EMPTY] = new Rect(0.1015625f, 0.5449219f, 0.1894531f, 0.7207031f);
		uvRect[(int)ID.COLLECT_SCALLUP] = new Rect(0.3740234f, 0.3632813f, 0.4619141f, 0.5390625f);
		uvRect[(int)ID.COLLECT_SCALLUP_EMPTY] = new Rect(0.1015625f, 0.7265625f, 0.1894531f, 0.9023438f);
		uvRect[(int)ID.COLLECT_TIKI] = new Rect(0.1923828f, 0, 0.2802734f, 0.1757813f);
		uvRect[(int)ID.COLLECT_TIKI_EMPTY] = new Rect(0.2832031f, 0, 0.3710938f, 0.1757813f);
		uvRect[(int)ID.COLLECT_CUTLASS] = new Rect(0.2832031f, 0.1816406f, 0.3710938f, 0.3574219f);
		uvRect[(int)ID.COLLECT_CUTLASS_EMPTY] = new Rect(0.2832031f, 0.5449219f, 0.3710938f, 0.7207031f);
	}
	
	/// <summary>
	/// Returns 44, the table size, which is one less than (int)ID.None; FindIDFromName uses it as
	/// its loop bound.
	/// </summary>
	public static int Length{ get{ return uvRect.Length; } }
	
	/// <summary>
	/// Widens the stored rect for id by x on both horizontal edges and y on both vertical edges, in
	/// place in the shared table, so repeated calls accumulate. For example, xMin 0.2 and xMax 0.3
	/// padded with x = 0.01 become 0.19 and 0.31, and a second call gives 0.18 and 0.32. Padding
	/// done before any instance exists is overwritten when the first constructor fills the table.
	/// </summary>
	public static void PadRect(ID id, float x, float y)
	{
		uvRect[(int)id].xMin -= x;
		uvRect[(int)id].xMax += x;
		uvRect[(int)id].yMin -= y;
		uvRect[(int)id].yMax += y;
	}
	
	/// <summary>
	/// Returns a copy of the stored Rect, since Rect is a struct, so changing the result leaves the
	/// table as it was; id must map to 0 through 43.
	/// </summary>
	public static Rect GetAtlasRect(ID id)
	{
		return uvRect[(int)id];
	}
	
	/// <summary>
	/// Same lookup by raw index, but callable only on an instance; index must lie within 0 to 43.
	/// </summary>
	public Rect GetAtlasRect(int index)
	{
		return uvRect[index];
	}
	
	/// <summary>
	///  Gets the Enum Value from the name of the ID.
	/// </summary>
	/// <param name="name"> Name of the id as string (case insensitive).</param>
	/// <returns> The ID whose name was passed in. If no matching ID is found returns ID.None</returns>
    public static ID FindIDFromName(string name) {
 
        // Compares the lower-cased enum name of each index from 0 to 43 with the lower-cased
        // argument, so "collect_key" and "COLLECT_Key" both return COLLECT_KEY at index 7. A null
        // name throws at the ToLower call.
        for (int i = 0; i < Length; i++) {
            ID id = (ID)i;
            if(id.ToString().ToLower() == name.ToLower())return id;
        }
		// Also the result for "none", since the loop stops before index 44. Callers must check for
		// ID.None before drawing with the result, because it has no slot in the table.
		return ID.None;
    }
	
/// <summary>
/// The ID overloads cast the enum straight to an index and pass the table entry by ref to the
/// inherited AddSprite, returning whatever that call reports.
/// </summary>
public bool DrawSprite(ID id, float x1, float y1, float x2, float y2, float z)
	{
		return AddSprite(x1, y1, x2, y2, z, ref uvRect[(int)id]);
	}
	/// <summary>
	/// Same as above, but with the constructor's default depth in place of z.
	/// </summary>
	public bool DrawSprite(ID id, float x1, float y1, float x2, float y2)
	{
		return AddSprite(x1, y1, x2, y2, defZ, ref uvRect[(int)id]);
	}
	
	/// <summary>
	/// Forwards position, depth, radius and rotation unchanged to AddSpriteRotated, together with
	/// the stored rect for id.
	/// </summary>
	public bool DrawSpriteRotated(ID id, float x, float y, float z, float radius, float rotation)
	{
		return AddSpriteRotated(x, y, z, radius, rotation, ref uvRect[(int)id]);
	}
	public bool DrawSpriteRotated(ID id, float x, float y, float radius, float rotation)
	{
		return AddSpriteRotated(x, y, defZ, radius, rotation, ref uvRect[(int)id]);
	}
	/// <summary>
	/// Takes x, y and z from pos, so defZ plays no part here.
	/// </summary>
	public bool DrawSpriteRotated(ID id, Vector3 pos, float radius, float rotation)
	{
		return AddSpriteRotated(pos.x, pos.y, pos.z, radius, rotation, ref uvRect[(int)id]);
	}
	/// <summary>
	/// The int overloads mirror the ID ones but skip the enum, so any index outside 0 to 43 throws
	/// IndexOutOfRangeException when the table is read.
	/// </summary>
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
	/// <summary>
	/// Falls back to defZ as depth, like the matching ID overload.
	/// </summary>
	public bool DrawSpriteRotated(int index, float x, float y, float radius, float rotation)
	{
		return AddSpriteRotated(x, y, defZ, radius, rotation, ref uvRect[index]);
	}
	/// <summary>
	/// Depth comes from pos.z rather than defZ.
	/// </summary>
	public bool DrawSpriteRotated(int index, Vector3 pos, float radius, float rotation)
	{
		return AddSpriteRotated(pos.x, pos.y, pos.z, radius, rotation, ref uvRect[index]);
	}
	

	
	/// <summary>
	/// Values double as table indices and match the assignments in InitializeUVRect one to one;
	/// None (44) lies past the table and is the not-found result of FindIDFromName.
	/// </summary>
	public enum ID{
		COLLECT_STARFISH = 0,
		COLLECT_STARFISH_2 = 1,
		COLLECT_STARFISH_3 = 2,
		COLLECT_STARFISH_4 = 3,
		COLLECT_STARFISH_5 = 4,
		COLLECT_STARFISH_6 = 5,
		COLLECT_STARFISH_EMPTY = 6,
		COLLECT_KEY = 7,
		COLLECT_KEY_EMPTY = 8,
		COLLECT_ANCIENTJAR = 9,
		COLLECT_ANCIENTJAR_EMPTY = 10,
		COLLECT_ANCIENTJAR_2 = 11,
		COLLECT_ANCIENTJAR_2_EMPTY = 12,
		COLLECT_STATUE = 13,
		COLLECT_STATUE_EMPTY = 14,
		COLLECT_CRYSTAL = 15,
		COLLECT_CRYSTAL_EMPTY = 16,
		COLLECT_PIRATEFLAG = 17,
		COLLECT_PIRATEFLAG_EMPTY = 18,
		COLLECT_SHIPINBOTTLE_1 = 19,
		COLLECT_SHIPINBOTTLE_1_EMPTY = 20,
		COLLECT_SHIPINBOTTLE_2 = 21,
		COLLECT_SHIPINBOTTLE_2_EMPTY = 22,
		COLLECT_SHIPINBOTTLE_3 = 23,
		COLLECT_SHIPINBOTTLE_3_EMPTY = 24,
		COLLECT_SHIPINBOTTLE_4 = 25,
		COLLECT_SHIPINBOTTLE_4_EMPTY = 26,
		COLLECT_SHIPINBOTTLE_5 = 27,
		COLLECT_SHIPINBOTTLE_5_EMPTY = 28,
		COLLECT_NONE = 29,
		COLLECT_COWRY_1 = 30,
		COLLECT_COWRY_1_EMPTY = 31,
		COLLECT_COWRY_2 = 32,
		COLLECT_COWRY_2_EMPTY = 33,
		COLLECT_HERMIT_1 = 34,
		COLLECT_HERMIT_1_EMPTY = 35,
		COLLECT_HERMIT_2 = 36,
		COLLECT_HERMIT_2_EMPTY = 37,
		COLLECT_SCALLUP = 38,
		COLLECT_SCALLUP_EMPTY = 39,
		COLLECT_TIKI = 40,
		COLLECT_TIKI_EMPTY = 41,
		COLLECT_CUTLASS = 42,
		COLLECT_CUTLASS_EMPTY = 43,
		None = 44
	}
}
