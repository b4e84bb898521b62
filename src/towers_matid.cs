/*
 * Holds material path strings as public static fields that other code reads without creating an
 * instance. The fields are neither const nor readonly, so any code can reassign one at runtime,
 * and every later reader then gets the new value. The class holds no lookup or check of its own.
 */
using UnityEngine;

public class towers_matid 
{	
	public static string build_ui_oct_normal = "materials/build_UI_oct_normal";
	public static string build_ui_build_stone = "materials/build_UI_build_stone";
	public static string butterfly_large = "materials/butterfly_large";
	public static string butterfly_medium = "materials/butterfly_medium";
	public static string butterfly_smal = "materials/butterfly_smal";
	public static string grouper_large = "materials/grouper_large";
	public static string grouper_medium = "materials/grouper_medium";
	public static string grouper_small = "materials/grouper_small";
	public static string lionfish_large = "materials/lionfish_large";
	public static string lionfish_medium = "materials/lionfish_medium";
	public static string lionfish_small = "materials/lionfish_small";
	public static string oct_large = "materials/oct_large";
	public static string oct_medium = "materials/oct_medium";
	public static string oct_small = "materials/oct_small";
	public static string puffer_large = "materials/puffer_large";
	public static string puffer_medium = "materials/puffer_medium";
	public static string puffer_small = "materials/puffer_small";
	public static string trident = "materials/trident";
}
