/*
 * Holds material path strings for eight Pirate thumbnails, one public static field each, numbered
 * 1 to 8; none is readonly, so any code can change them.
 */
using UnityEngine;
public class levelthumbnail3_matid  
{
	/// <summary>
	/// Each value is a plain path string with no extension, used as given.
	/// </summary>
	static public string pirate1 = "materials/Pirate1";
	static public string pirate2 = "materials/Pirate2";
	static public string pirate3 = "materials/Pirate3";
	static public string pirate4 = "materials/Pirate4";
	static public string pirate5 = "materials/Pirate5";
	static public string pirate6 = "materials/Pirate6";
	static public string pirate7 = "materials/Pirate7";
	static public string pirate8 = "materials/pirate8";
	
}
