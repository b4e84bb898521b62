/*
 * Draws sprites cut from one texture atlas by looking up a fixed rectangle per reef item and
 * passing it to the inherited AddSprite or AddSpriteRotated calls. The rectangles live in a static
 * array shared by every instance and by the static helpers, and the first constructor call fills
 * it once; until some instance is built, every slot holds a default Rect. Callers pick a rectangle
 * either by ID or by raw array index, and overloads without a z value use the depth given to the
 * constructor. PadRect and GetAtlasRect work on that same shared table, so padding applied once
 * shows up in every later draw from any instance.
 */
using System;
using UnityEngine;

/// <summary>
/// Inherits AddSprite and AddSpriteRotated from SpriteRender; every Draw overload here only
/// resolves a rectangle and forwards to one of them, returning its bool unchanged.
/// </summary>
public class ReefItems : SpriteRender
{
	/// <summary>
	/// Each member's value is the slot it reads in uvRect, so members and the array must stay in
	/// step: adding an item means a new value before None, a larger array, a new line in
	/// InitializeUVRect, and a higher None.
	/// </summary>
	public enum ID : int
	{
		RI_ANENOME=0,
		RI_CONCH=1,
		RI_ANGLER_WARTSKIN=2,
		RI_BARRACUDA=3,
		RI_BLACKTIPREEFSHARK=4,
		RI_BUTTERFLY1=5,
		RI_BUTTERFLY2=6,
		RI_BUTTERFLY3=7,
		RI_CLOWNTRIGGERFISH=8,
		RI_CORAL_CATSPAW=9,
		RI_CORAL_CATSPAW_2=10,
		RI_CORAL_CATSPAW_3=11,
		RI_CORAL_FIRESLAB=12,
		RI_CORAL_LOBEDBRAIN=13,
		RI_CORAL_STAGHORN1=14,
		RI_CORALPILLAR=15,
		RI_CRAB_BOX=16,
		RI_CRAB_DUNGENOUS=17,
		RI_CRAB_GUARD=18,
		RI_CRAB_ORANGEFIDDLER=19,
		RI_CRAB_RAINBOW=20,
		RI_CRAB_ROCK=21,
		RI_CRAB_SEACUCUMBER=22,
		RI_CRAB_SPIDER=23,
		RI_CRAB_VIOLET=24,
		RI_EELGARDEN=25,
		RI_EELWHITEMOUTH=26,
		RI_EELYELLOWMARGIN=27,
		RI_EELZEBRA=28,
		RI_GIANTCLAM=29,
		RI_GREENSEATURTLE=30,
		RI_GREYREEFSHARK=31,
		RI_GROUPER1=32,
		RI_GROUPER2=33,
		RI_GROUPER3=34,
		RI_HAMMERHEADSHARK=35,
		RI_LIONFISH1=36,
		RI_LIONFISH2=37,
		RI_LIONFISH3=38,
		RI_LOBSTER_BULLSEYE=39,
		RI_LOBSTER_CALICO=40,
		RI_LOBSTER_CARABEAN=41,
		RI_LONGNOSEHAWKFISH=42,
		RI_MANTARAY=43,
		RI_OCTOPUS_MEDIUM=44,
		RI_OCTOPUS_SMALL=45,
		RI_ORNATEBUTTERFLY=46,
		RI_PEPPERMINTANGELFISH=47,
		RI_POWDERBLUETANG=48,
		RI_PRAWN_TIGER=49,
		RI_PUFFER1=50,
		RI_PUFFER2=51,
		RI_PUFFER3=52,
		RI_PYRAMIDBUTTERFLY=53,
		RI_SADDLEBACKBUTTERFLY=54,
		RI_SEAPEN=55,
		RI_SHRIMP_BANDED=56,
		RI_SHRIMPHARLEQUIN=57,
		RI_SHRIMPHINGEDBEAK=58,
		RI_SHRIMPREDSTRIPED=59,
		RI_SOFTCORAL=60,
		RI_SPOTTED_EAGLERAY=61,
		RI_STARFISH_ORANGE=62,
		RI_STARFISH_PEACH=63,
		RI_STARFISH_RED=64,
		RI_STARFISH_YELLOW=65,
		RI_STARFISH1=66,
		RI_STARFISH2=67,
		RI_STARFISH3=68,
		RI_STARFISH4=69,
		RI_STARFISH5=70,
		RI_STARFISH6=71,
		RI_STATUE_TORSO=72,
		RI_STINGRAY=73,
		RI_STINGRAYSPOTTED=74,
		RI_SUBMARINE=75,
		RI_THREADFINBUTTERFLY=76,
		RI_TREASURECHEST=77,
		RI_TUBESPONGE=78,
		RI_TUBEWORM=79,
		RI_VASE1=80,
		RI_VASE2=81,
		RI_WHITETIPREEFSHARK=82,
		RI_YELLOWTAILDAMSEL=83,
		RI_YELLOWTANG=84,
		/// <summary>
		/// None equals the array length, so it marks "not found" for FindIDFromName but is not a
		/// usable slot; passing it to a draw, PadRect or GetAtlasRect throws
		/// IndexOutOfRangeException.
		/// </summary>
		None = 85
	};

    /// <summary>
    /// Depth used by the overloads that take no z; stays 0 when the parameterless constructor is
    /// used. The Vector3 overloads take z from the vector instead.
    /// </summary>
    private float defZ = 0.0f;
	/// <summary>
	/// Each constructor calls InitializeUVRect, but only the first one across all instances fills
	/// the shared table; a later instance's defaultZ changes only its own defZ.
	/// </summary>
	public ReefItems(float defaultZ)
	{
        defZ = defaultZ;
        InitializeUVRect();
	}

	public ReefItems()
	{
		InitializeUVRect();
	}

    /// <summary>
    /// Returns the array size, 85, which counts every drawable item and excludes None.
    /// </summary>
    static public int Length
    {
        get { return ReefItems.uvRect.Length; }
    }

    /// <summary>
    /// Grows a shared rectangle outward by x on both horizontal edges and y on both vertical edges,
    /// so xMin 0.2 to xMax 0.3 padded with x 0.01 becomes 0.19 to 0.31. Calls add up, and the
    /// change reaches every instance. Call it only after an instance exists: InitializeUVRect, run
    /// by the first constructor, overwrites every slot and would discard earlier padding.
    /// </summary>
    static public void PadRect(ID id,float x,float y)
    {
		ReefItems.uvRect[(int)id].xMin -= x;
		ReefItems.uvRect[(int)id].xMax += x;
		ReefItems.uvRect[(int)id].yMin -= y;
		ReefItems.uvRect[(int)id].yMax += y;
    }

	/// <summary>
	/// Returns a copy of the shared rectangle, since Rect is a struct; changing the result does not
	/// touch the table, unlike PadRect.
	/// </summary>
	static public Rect GetAtlasRect(ID id)
	{
		return ReefItems.uvRect[(int)id];
	}

	/// <summary>
	/// Instance counterpart taking a raw index; there is no range check here, so only 0 to Length -
	/// 1 is valid.
	/// </summary>
	public Rect GetAtlasRect(int index)
	{
		return ReefItems.uvRect[index];
	}

	/// <summary>
	/// Scans IDs 0 to Length - 1 and compares each enum name with the argument after lowercasing
	/// both, so "ri_conch" and "RI_Conch" both give RI_CONCH. No match, including the text "None",
	/// falls through to ID.None. A null name throws NullReferenceException on the first comparison.
	/// </summary>
	public static ID FindIDFromName(string name)
	{
		for (int i = 0; i < ReefItems.Length; i++)
		{
			ID id = (ID)i;
			// Each iteration lowercases both the enum name and the argument afresh, so a miss
			// converts and compares all 85 names before returning.
			if (id.ToString().ToLower() == name.ToLower())
			{
				return id;
			}
		}
		return ID.None;
    }

    /// <summary>
    /// Passes the table entry by reference, so AddSprite receives the shared slot itself rather
    /// than a copy.
    /// </summary>
    public bool DrawSprite(ID id, float x1, float y1, float x2, float y2, float z)
    {
        return AddSprite(x1, y1, x2, y2, z, ref ReefItems.uvRect[(int)id]);
    }

    /// <summary>
    /// Same as the overload above but with depth taken from defZ.
    /// </summary>
    public bool DrawSprite(ID id, float x1, float y1, float x2, float y2)
    {
        return AddSprite(x1, y1, x2, y2, defZ, ref ReefItems.uvRect[(int)id]);
    }

    /// <summary>
    /// Rotated form: forwards position, radius and rotation unchanged together with the ID's
    /// rectangle; this class does not interpret radius or rotation itself.
    /// </summary>
    public bool DrawSpriteRotated(ID id, float x, float y, float z, float radius, float rotation)
    {
        return AddSpriteRotated(x, y, z, radius, rotation, ref ReefItems.uvRect[(int)id]);
    }

    public bool DrawSpriteRotated(ID id, float x, float y, float radius, float rotation)
    {
        return AddSpriteRotated(x, y, defZ, radius, rotation, ref ReefItems.uvRect[(int)id]);
    }

    /// <summary>
    /// Uses pos.z as depth, so defZ is ignored here even when pos.z is zero.
    /// </summary>
    public bool DrawSpriteRotated(ID id, Vector3 pos, float radius, float rotation)
    {
        return AddSpriteRotated(pos.x, pos.y, pos.z, radius, rotation, ref ReefItems.uvRect[(int)id]);
    }
	
	/// <summary>
	/// The int overloads mirror the ID ones but index uvRect directly, with no range check beyond
	/// the runtime's array bounds check.
	/// </summary>
	public bool DrawSprite( int index, float x1, float y1, float x2, float y2, float z )
	{
		return AddSprite( x1, y1, x2, y2, z, ref ReefItems.uvRect[index] );
	}
	
	public bool DrawSpriteRotated( int index, float x, float y, float z, float radius, float rotation )
	{
		return AddSpriteRotated( x, y, z, radius, rotation, ref ReefItems.uvRect[index] );
	}

    public bool DrawSprite(int index, float x1, float y1, float x2, float y2)
    {
        return AddSprite(x1, y1, x2, y2, defZ, ref ReefItems.uvRect[index]);
    }

    public bool DrawSpriteRotated(int index, float x, float y, float radius, float rotation)
    {
        return AddSpriteRotated(x, y, defZ, radius, rotation, ref ReefItems.uvRect[index]);
    }

    public bool DrawSpriteRotated(int index, Vector3 pos, float radius, float rotation)
    {
        return AddSpriteRotated(pos.x, pos.y, pos.z, radius, rotation, ref ReefItems.uvRect[index]);
    }

	/// <summary>
	/// Shared by every instance and the static members; sized to match None and filled only by
	/// InitializeUVRect. Slots keep default Rect values until that first run.
	/// </summary>
	private static Rect[] uvRect = new Rect[85];
	/// <summary>
	/// Set once and never reset, so the table is filled only on the first construction.
	/// </summary>
	private static bool initRect = false;
	
	// This method is to hard code the texture atlas. This is to avoid mysterious crash when we load in the texture atlas during the application initialization.
	private void InitializeUVRect()
	{
		// The flag is raised before the slots are written, so a second constructor returns at once
		// without rewriting any rectangle, including ones changed by PadRect.
		if (initRect) return;
		initRect = true;
		// Every slot is keyed by its ID, so the order of these lines does not matter, but each ID
		// except None needs exactly one line; a missing line leaves that slot at a default Rect.
		uvRect[(int)ID.RI_ANENOME] = new Rect(0.425293f,0.2207031f,0.4790039f,0.328125f);
		uvRect[(int)ID.RI_CONCH] = new Rect(0.425293f,0.8828125f,0.4790039f,0.9902344f);
		uvRect[(int)ID.RI_ANGLER_WARTSKIN] = new Rect(0.000000f,0.000000f,0.07324219f,0.1464844f);
		uvRect[(int)ID.RI_BARRACUDA] = new Rect(0.4804688f,0.000000f,0.5341797f,0.1074219f);
		uvRect[(int)ID.RI_BLACKTIPREEFSHARK] = new Rect(0.4804688f,0.1103516f,0.5341797f,0.2177734f);
		uvRect[(int)ID.RI_BUTTERFLY1] = new Rect(0.4804688f,0.2207031f,0.5341797f,0.328125f);
		uvRect[(int)ID.RI_BUTTERFLY2] = new Rect(0.4804688f,0.3310547f,0.5341797f,0.4384766f);
		uvRect[(int)ID.RI_BUTTERFLY3] = new Rect(0.4804688f,0.4414063f,0.5341797f,0.5488281f);
		uvRect[(int)ID.RI_CLOWNTRIGGERFISH] = new Rect(0.5908203f,0.000000f,0.6445313f,0.1074219f);
		uvRect[(int)ID.RI_CORAL_CATSPAW] = new Rect(0.7563477f,0.000000f,0.8100586f,0.1074219f);
		uvRect[(int)ID.RI_CORAL_CATSPAW_2] = new Rect(0.8115234f,0.000000f,0.8652344f,0.1074219f);
		uvRect[(int)ID.RI_CORAL_CATSPAW_3] = new Rect(0.07470703f,0.7470703f,0.128418f,0.8544922f);
		uvRect[(int)ID.RI_CORAL_FIRESLAB] = new Rect(0.07470703f,0.8574219f,0.128418f,0.9648438f);
		uvRect[(int)ID.RI_CORAL_LOBEDBRAIN] = new Rect(0.1494141f,0.000000f,0.203125f,0.1074219f);
		uvRect[(int)ID.RI_CORAL_STAGHORN1] = new Rect(0.1494141f,0.1103516f,0.203125f,0.2177734f);
		uvRect[(int)ID.RI_CORALPILLAR] = new Rect(0.1494141f,0.2207031f,0.203125f,0.328125f);
		uvRect[(int)ID.RI_CRAB_BOX] = new Rect(0.1494141f,0.3310547f,0.203125f,0.4384766f);
		uvRect[(int)ID.RI_CRAB_DUNGENOUS] = new Rect(0.1494141f,0.4414063f,0.203125f,0.5488281f);
		uvRect[(int)ID.RI_CRAB_GUARD] = new Rect(0.1494141f,0.5517578f,0.203125f,0.6591797f);
		uvRect[(int)ID.RI_CRAB_ORANGEFIDDLER] = new Rect(0.1494141f,0.6621094f,0.203125f,0.7695313f);
		uvRect[(int)ID.RI_CRAB_RAINBOW] = new Rect(0.1494141f,0.7724609f,0.203125f,0.8798828f);
		uvRect[(int)ID.RI_CRAB_ROCK] = new Rect(0.1494141f,0.8828125f,0.203125f,0.9902344f);
		uvRect[(int)ID.RI_CRAB_SEACUCUMBER] = new Rect(0.2045898f,0.000000f,0.2583008f,0.1074219f);
		uvRect[(int)ID.RI_CRAB_SPIDER] = new Rect(0.2045898f,0.1103516f,0.2583008f,0.2177734f);
		uvRect[(int)ID.RI_CRAB_VIOLET] = new Rect(0.2045898f,0.2207031f,0.2583008f,0.328125f);
		uvRect[(int)ID.RI_EELGARDEN] = new Rect(0.2045898f,0.3310547f,0.2583008f,0.4384766f);
		uvRect[(int)ID.RI_EELWHITEMOUTH] = new Rect(0.2045898f,0.4414063f,0.2583008f,0.5488281f);
		uvRect[(int)ID.RI_EELYELLOWMARGIN] = new Rect(0.2045898f,0.5517578f,0.2583008f,0.6591797f);
		uvRect[(int)ID.RI_EELZEBRA] = new Rect(0.2045898f,0.6621094f,0.2583008f,0.7695313f);
		uvRect[(int)ID.RI_GIANTCLAM] = new Rect(0.2045898f,0.7724609f,0.2583008f,0.8798828f);
		uvRect[(int)ID.RI_GREENSEATURTLE] = new Rect(0.2045898f,0.8828125f,0.2583008f,0.9902344f);
		uvRect[(int)ID.RI_GREYREEFSHARK] = new Rect(0.2597656f,0.000000f,0.3134766f,0.1074219f);
		uvRect[(int)ID.RI_GROUPER1] = new Rect(0.2597656f,0.1103516f,0.3134766f,0.2177734f);
		uvRect[(int)ID.RI_GROUPER2] = new Rect(0.2597656f,0.2207031f,0.3134766f,0.328125f);
		uvRect[(int)ID.RI_GROUPER3] = new Rect(0.2597656f,0.3310547f,0.3134766f,0.4384766f);
		uvRect[(int)ID.RI_HAMMERHEADSHARK] = new Rect(0.2597656f,0.4414063f,0.3134766f,0.5488281f);
		uvRect[(int)ID.RI_LIONFISH1] = new Rect(0.2597656f,0.5517578f,0.3134766f,0.6591797f);
		uvRect[(int)ID.RI_LIONFISH2] = new Rect(0.2597656f,0.6621094f,0.3134766f,0.7695313f);
		uvRect[(int)ID.RI_LIONFISH3] = new Rect(0.2597656f,0.7724609f,0.3134766f,0.8798828f);
		uvRect[(int)ID.RI_LOBSTER_BULLSEYE] = new Rect(0.2597656f,0.8828125f,0.3134766f,0.9902344f);
		uvRect[(int)ID.RI_LOBSTER_CALICO] = new Rect(0.3149414f,0.000000f,0.3686523f,0.1074219f);
		uvRect[(int)ID.RI_LOBSTER_CARABEAN] = new Rect(0.3149414f,0.1103516f,0.3686523f,0.2177734f);
		uvRect[(int)ID.RI_LONGNOSEHAWKFISH] = new Rect(0.3149414f,0.2207031f,0.3686523f,0.328125f);
		uvRect[(int)ID.RI_MANTARAY] = new Rect(0.3149414f,0.3310547f,0.3686523f,0.4384766f);
		uvRect[(int)ID.RI_OCTOPUS_MEDIUM] = new Rect(0.3149414f,0.4414063f,0.3686523f,0.5488281f);
		uvRect[(int)ID.RI_OCTOPUS_SMALL] = new Rect(0.3149414f,0.5517578f,0.3686523f,0.6591797f);
		uvRect[(int)ID.RI_ORNATEBUTTERFLY] = new Rect(0.3149414f,0.6621094f,0.3686523f,0.7695313f);
		uvRect[(int)ID.RI_PEPPERMINTANGELFISH] = new Rect(0.3149414f,0.7724609f,0.3686523f,0.8798828f);
		uvRect[(int)ID.RI_POWDERBLUETANG] = new Rect(0.3149414f,0.8828125f,0.3686523f,0.9902344f);
		uvRect[(int)ID.RI_PRAWN_TIGER] = new Rect(0.3701172f,0.000000f,0.4238281f,0.1074219f);
		uvRect[(int)ID.RI_PUFFER1] = new Rect(0.3701172f,0.1103516f,0.4238281f,0.2177734f);
		uvRect[(int)ID.RI_PUFFER2] = new Rect(0.3701172f,0.2207031f,0.4238281f,0.328125f);
		uvRect[(int)ID.RI_PUFFER3] = new Rect(0.3701172f,0.3310547f,0.4238281f,0.4384766f);
		uvRect[(int)ID.RI_PYRAMIDBUTTERFLY] = new Rect(0.3701172f,0.4414063f,0.4238281f,0.5488281f);
		uvRect[(int)ID.RI_SADDLEBACKBUTTERFLY] = new Rect(0.3701172f,0.5517578f,0.4238281f,0.6591797f);
		uvRect[(int)ID.RI_SEAPEN] = new Rect(0.3701172f,0.6621094f,0.4238281f,0.7695313f);
		uvRect[(int)ID.RI_SHRIMP_BANDED] = new Rect(0.3701172f,0.7724609f,0.4238281f,0.8798828f);
		uvRect[(int)ID.RI_SHRIMPHARLEQUIN] = new Rect(0.3701172f,0.8828125f,0.4238281f,0.9902344f);
		uvRect[(int)ID.RI_SHRIMPHINGEDBEAK] = new Rect(0.425293f,0.000000f,0.4790039f,0.1074219f);
		uvRect[(int)ID.RI_SHRIMPREDSTRIPED] = new Rect(0.425293f,0.1103516f,0.4790039f,0.2177734f);
		uvRect[(int)ID.RI_SOFTCORAL] = new Rect(0.000000f,0.1494141f,0.07324219f,0.2958984f);
		uvRect[(int)ID.RI_SPOTTED_EAGLERAY] = new Rect(0.425293f,0.3310547f,0.4790039f,0.4384766f);
		uvRect[(int)ID.RI_STARFISH_ORANGE] = new Rect(0.425293f,0.4414063f,0.4790039f,0.5488281f);
		uvRect[(int)ID.RI_STARFISH_PEACH] = new Rect(0.425293f,0.5517578f,0.4790039f,0.6591797f);
		uvRect[(int)ID.RI_STARFISH_RED] = new Rect(0.425293f,0.6621094f,0.4790039f,0.7695313f);
		uvRect[(int)ID.RI_STARFISH_YELLOW] = new Rect(0.425293f,0.7724609f,0.4790039f,0.8798828f);
		uvRect[(int)ID.RI_STARFISH1] = new Rect(0.000000f,0.2988281f,0.07324219f,0.4453125f);
		uvRect[(int)ID.RI_STARFISH2] = new Rect(0.000000f,0.4482422f,0.07324219f,0.5947266f);
		uvRect[(int)ID.RI_STARFISH3] = new Rect(0.000000f,0.5976563f,0.07324219f,0.7441406f);
		uvRect[(int)ID.RI_STARFISH4] = new Rect(0.000000f,0.7470703f,0.07324219f,0.8935547f);
		uvRect[(int)ID.RI_STARFISH5] = new Rect(0.07470703f,0.000000f,0.1479492f,0.1464844f);
		uvRect[(int)ID.RI_STARFISH6] = new Rect(0.07470703f,0.1494141f,0.1479492f,0.2958984f);
		uvRect[(int)ID.RI_STATUE_TORSO] = new Rect(0.4804688f,0.5517578f,0.5341797f,0.6591797f);
		uvRect[(int)ID.RI_STINGRAY] = new Rect(0.4804688f,0.6621094f,0.5341797f,0.7695313f);
		uvRect[(int)ID.RI_STINGRAYSPOTTED] = new Rect(0.4804688f,0.7724609f,0.5341797f,0.8798828f);
		uvRect[(int)ID.RI_SUBMARINE] = new Rect(0.4804688f,0.8828125f,0.5341797f,0.9902344f);
		uvRect[(int)ID.RI_THREADFINBUTTERFLY] = new Rect(0.5356445f,0.000000f,0.5893555f,0.1074219f);
		uvRect[(int)ID.RI_TREASURECHEST] = new Rect(0.07470703f,0.2988281f,0.1479492f,0.4453125f);
		uvRect[(int)ID.RI_TUBESPONGE] = new Rect(0.6459961f,0.000000f,0.699707f,0.1074219f);
		uvRect[(int)ID.RI_TUBEWORM] = new Rect(0.7011719f,0.000000f,0.7548828f,0.1074219f);
		uvRect[(int)ID.RI_VASE1] = new Rect(0.07470703f,0.4482422f,0.1479492f,0.5947266f);
		uvRect[(int)ID.RI_VASE2] = new Rect(0.07470703f,0.5976563f,0.1479492f,0.7441406f);
		uvRect[(int)ID.RI_WHITETIPREEFSHARK] = new Rect(0.8666992f,0.000000f,0.9204102f,0.1074219f);
		uvRect[(int)ID.RI_YELLOWTAILDAMSEL] = new Rect(0.921875f,0.000000f,0.9755859f,0.1074219f);
		// Last entry; with 85 IDs before None, this table writes every array slot once.
		uvRect[(int)ID.RI_YELLOWTANG] = new Rect(0.5356445f,0.1103516f,0.5893555f,0.2177734f);
		
	}
}
