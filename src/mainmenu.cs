/*
 * Maps 34 main-menu sprites to UV rectangles in one atlas: background pieces, a logo, and buttons
 * with their regular, hover and pushed states. It draws them through the SpriteRender base. A
 * static table is filled by the first constructor and shared by every instance and by the static
 * PadRect and GetAtlasRect, so one instance must exist before those are used. Lookups index by
 * enum ordinal, so the ID order must match the fill order in InitializeUVRect. State groups are
 * not in one fixed order, so each state must be looked up by its own name.
 */
using UnityEngine;
public class mainmenu : SpriteRender
{
	/// <summary>
	/// z for the DrawSprite and DrawSpriteRotated overloads that take none; 0 when the
	/// parameterless constructor is used.
	/// </summary>
	private float defZ = 0.0f; // z is always fixed for buttons.
	
	public mainmenu(float defaultZ)
	{
		defZ = defaultZ;	
		InitializeUVRect();
	}
	public mainmenu()
	{
		InitializeUVRect();
	}

	/// <summary>
	/// Ordinal equals uvRect index: BTN_PLAY_REG is 14 and BTN_MINIMIZE_PUSH is 33. None is 34,
	/// equal to the array length, so indexing with it throws. Inserting or moving a member shifts
	/// every later index and must be matched in InitializeUVRect.
	/// </summary>
	public enum ID
	{
		BKG_LEFT_EXIT,
		BKG_MIDDLE_L,
		BKG_MIDDLE_R,
		BKG_MIDDLE_R_PROFILE,
		BKG_MINIMIZE,
		BKG_RIGHT_PLAY,
		BTN_BUILDREEF_OVER,
		BTN_BUILDREEF_REG,
		BTN_BUILDREEF_PUSH,
		BTN_EXIT_OVER,
		BTN_EXIT_PUSH,
		BTN_EXIT_REG,
		BTN_PLAY_OVER,
		BTN_PLAY_PUSH,
		BTN_PLAY_REG,
		SOCIAL_REG,
		SOCIAL_OVER,
		SOCIAL_PUSH,
		FACEBOOK_PUSH,
		FACEBOOK_REG,
		FACEBOOK_OVER,
		FILM_PUSH,
		FILM_OVER,
		FILM_REG,
		LOGO,
		BTN_OPTIONS_OVER,
		BTN_OPTIONS_PUSH,
		BTN_OPTIONS_REG,
		BTN_MAXIMIZE_OVER,
		BTN_MAXIMIZE_REG,
		BTN_MAXIMIZE_PUSH,
		BTN_MINIMIZE_OVER,
		BTN_MINIMIZE_REG,
		BTN_MINIMIZE_PUSH,
		
		None
	}
	
	/// <summary>
	/// Sized to the 34 named IDs; Length reports this size and bounds the name search.
	/// </summary>
	static private Rect[] uvRect = new Rect[34];
	static bool initRect=false;

	/// <summary>
	/// The flag stops later instances from resetting the table, so padding applied after the first
	/// construction survives new instances.
	/// </summary>
	void InitializeUVRect()
	{

		if(initRect)
		{
			return;
		}
		initRect = true;
		
		
		uvRect[0]= new Rect(0.0000000f,0.4409180f,0.1464844f,0.5595703f); //BKG_LEFT_EXIT
		uvRect[1]= new Rect(0.1489258f,0.2495117f,0.3803711f,0.3129883f); //BKG_MIDDLE_L
		uvRect[2]= new Rect(0.1489258f,0.1850586f,0.3920898f,0.2480469f); //BKG_MIDDLE_R
		uvRect[3]= new Rect(0.3935547f,0.1850586f,0.6367188f,0.2480469f); //BKG_MIDDLE_R_PROFILE
		uvRect[4]= new Rect(0.3686523f,0.1406250f,0.4462891f,0.1684570f); //BKG_MINIMIZE
		uvRect[5]= new Rect(0.0000000f,0.5610352f,0.1469727f,0.6533203f); //BKG_RIGHT_PLAY
		uvRect[6]= new Rect(0.8022461f,0.0000000f,0.9497070f,0.1264648f); //BTN_BUILDREEF_OVER
		uvRect[7]= new Rect(0.0000000f,0.1850586f,0.1474609f,0.3115234f); //BTN_BUILDREEF_REG
		uvRect[8]= new Rect(0.0000000f,0.3129883f,0.1474609f,0.4394531f); //BTN_BUILDREEF_PUSH
		uvRect[9]= new Rect(0.1489258f,0.5292969f,0.2602539f,0.6352539f); //BTN_EXIT_OVER
		uvRect[10]= new Rect(0.1489258f,0.4218750f,0.2602539f,0.5278320f); //BTN_EXIT_PUSH
		uvRect[11]= new Rect(0.1489258f,0.3144531f,0.2602539f,0.4204102f); //BTN_EXIT_REG
		uvRect[12]= new Rect(0.0000000f,0.8696289f,0.1113281f,0.9755859f); //BTN_PLAY_OVER
		uvRect[13]= new Rect(0.0000000f,0.7622070f,0.1113281f,0.8681641f); //BTN_PLAY_PUSH
		uvRect[14]= new Rect(0.0000000f,0.6547852f,0.1113281f,0.7607422f); //BTN_PLAY_REG
		uvRect[15]= new Rect(0.2617188f,0.3847656f,0.3442383f,0.4536133f); //SOCIAL_REG
		uvRect[16]= new Rect(0.2617188f,0.3144531f,0.3442383f,0.3833008f); //SOCIAL_OVER
		uvRect[17]= new Rect(0.1489258f,0.9018555f,0.2314453f,0.9707031f); //SOCIAL_PUSH
		uvRect[18]= new Rect(0.2617188f,0.5908203f,0.3422852f,0.6572266f); //FACEBOOK_PUSH
		uvRect[19]= new Rect(0.2617188f,0.5229492f,0.3422852f,0.5893555f); //FACEBOOK_REG
		uvRect[20]= new Rect(0.2617188f,0.4550781f,0.3422852f,0.5214844f); //FACEBOOK_OVER
		uvRect[21]= new Rect(0.1489258f,0.8134766f,0.2451172f,0.9003906f); //FILM_PUSH
		uvRect[22]= new Rect(0.1489258f,0.7250977f,0.2451172f,0.8120117f); //FILM_OVER
		uvRect[23]= new Rect(0.1489258f,0.6367188f,0.2451172f,0.7236328f); //FILM_REG
		uvRect[24]= new Rect(0.0000000f,0.0000000f,0.3671875f,0.1835938f); //LOGO
		uvRect[25]= new Rect(0.5131836f,0.0000000f,0.6562500f,0.1391602f); //BTN_OPTIONS_OVER
		uvRect[26]= new Rect(0.6577148f,0.0000000f,0.8007813f,0.1391602f); //BTN_OPTIONS_PUSH
		uvRect[27]= new Rect(0.3686523f,0.0000000f,0.5117188f,0.1391602f); //BTN_OPTIONS_REG
		uvRect[28]= new Rect(0.9511719f,0.0000000f,0.9965820f,0.04882813f); //BTN_MAXIMIZE_OVER
		uvRect[29]= new Rect(0.9511719f,0.05029297f,0.9965820f,0.09912109f); //BTN_MAXIMIZE_REG
		uvRect[30]= new Rect(0.8022461f,0.1279297f,0.8476563f,0.1767578f); //BTN_MAXIMIZE_PUSH
		uvRect[31]= new Rect(0.8491211f,0.1279297f,0.8945313f,0.1767578f); //BTN_MINIMIZE_OVER
		uvRect[32]= new Rect(0.8959961f,0.1279297f,0.9414063f,0.1767578f); //BTN_MINIMIZE_REG
		uvRect[33]= new Rect(0.9428711f,0.1279297f,0.9882813f,0.1767578f); //BTN_MINIMIZE_PUSH
	}
	
	public static int Length
	{
		get
		{
			return uvRect.Length;
		}
	}


	/// <summary>
	/// Setting xMin on a Unity Rect keeps xMax, so each call widens the entry by 2x and heightens
	/// it by 2y. Padding LOGO (x 0, width 0.3671875) by 0.01 gives xMin -0.01 and xMax 0.3771875, a
	/// width of 0.3871875. Calls add up and affect every instance; negative values shrink the
	/// rectangle.
	/// </summary>
	static public void PadRect(ID id, float x, float y)
	{
		uvRect[(int)id].xMin -= x;
		uvRect[(int)id].xMax += x;
		uvRect[(int)id].yMin -= y;
		uvRect[(int)id].yMax += y;
	}
	/// <summary>
	/// Static, so it works without an instance but returns a zero-sized Rect until the first
	/// constructor fills the table.
	/// </summary>
	static public Rect GetAtlasRect(ID id)
	{
		return uvRect[(int)id];
	}
	
	/// <summary>
	/// Instance overload; valid indices are 0 to 33.
	/// </summary>
	public Rect GetAtlasRect(int index)
	{
		return uvRect[index];
	}

	/// <summary>
	/// Walks ordinals 0 to 33 and compares lower-cased names, so "btn_play_reg" returns
	/// BTN_PLAY_REG, index 14. A miss returns None, which the draw methods cannot use, and a null
	/// name throws.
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
	/// AddSprite receives the atlas element by ref; its bool result is passed back as is.
	/// </summary>
	public bool DrawSprite(ID id, float x1, float y1, float x2, float y2, float z)
	{
		return AddSprite(x1, y1, x2, y2, z,ref uvRect[(int)id]);
	}

	/// <summary>
	/// Same as above with defZ as z.
	/// </summary>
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
	/// The int overloads skip the enum, so they can take indices from a loop up to Length - 1.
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
	/// <summary>
	/// Uses pos.z, so defZ plays no part here.
	/// </summary>
	public bool DrawSpriteRotated(int index, Vector3 pos, float radius, float rotation)
	{
		return AddSpriteRotated(pos.x,pos.y,pos.z,radius,rotation,ref uvRect[index]);
	}
	
	
}
