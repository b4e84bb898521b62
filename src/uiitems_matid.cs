/*
 * Holds three UI name strings as public static fields that any code can reassign.
 */
using UnityEngine;

public class uiitems_matid 
{	
	public static string top_left_menu_pushed = "top_left_menu_pushed";
	public static string top_left_menu_highlight = "top_left_menu_highlight";
	public static string top_left_menu_normal = "top_left_menu_normal";
}
