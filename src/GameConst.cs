using UnityEngine;

public class GameConst
{
	/// <summary>
	/// Unity input axis name that the game reads as its primary click.
	/// </summary>
	public static string MouseButtonName 
	{
		get { return "Fire1"; }
	}

	/// <summary>
	/// Both branches return true, so every build is treated as the HD version.
	/// </summary>
	public static bool isHDVersion
	{
		get
		{
			if (Application.isEditor)
			{
				return true;
			}
		
			return true;
		}
	}
	
	public static bool isPreRelease
	{
		get
		{
			// When pre-release is true a number of behaviors change. e.g. Purchase is
			// not actually greyed out (based on the in-app purchase flag), the game originators'
			// reef is purchased for the local player, etc.
			return true;	
		}
	}
	
	/// <summary>
	/// Layer numbers must match the project's layer settings; changing one here without the editor
	/// setup breaks raycasts and collision masks.
	/// </summary>
	public static int LayerEnergyWeapon
	{
		get {return 8;}
	}
	
	public static int LayerSelectableObject
	{
		get {return 10;}
	}
	
	public static int LayerInactiveWeapon
	{
		get { return 11;}
	}
	
	public static float ShieldRadius
	{
		get { return 5.0f; }
	}

}
