/*
 * Holds material path strings for the eight TURTLE thumbnails, one mutable public static field
 * each, named to match the entries of levelthumbnail2.
 */
using UnityEngine;
public class levelthumbnail2_matid  
{
	/// <summary>
	/// Each field is a plain string, so a caller using it gets the path exactly as written here.
	/// </summary>
	static public string turtle1 = "materials/turtle1";
	static public string turtle2 = "materials/Turtle2";
	static public string turtle3 = "materials/Turtle3";
	static public string turtle4 = "materials/Turtle4";
	static public string turtle5 = "materials/Turtle5";
	static public string turtle6 = "materials/Turtle6";
	static public string turtle7 = "materials/Turtle7";
	static public string turtle8 = "materials/Turtle8";
	
}
