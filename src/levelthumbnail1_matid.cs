/*
 * Holds material path strings for the eight COLORFUL thumbnails, one public static field each; the
 * fields are not readonly, so any code can reassign them.
 */
using UnityEngine;
public class levelthumbnail1_matid  
{
	/// <summary>
	/// The index in each name follows the matching COLORFUL entry in levelthumbnail1.
	/// </summary>
	static public string colorful1 = "materials/Colorful1";
	static public string colorful2 = "materials/Colorful2";
	static public string colorful3 = "materials/Colorful3";
	static public string colorful4 = "materials/Colorful4";
	static public string colorful5 = "materials/Colorful5";
	static public string colorful6 = "materials/Colorful6";
	static public string colorful7 = "materials/Colorful7";
	static public string colorful8 = "materials/Colorful8";
	
}
