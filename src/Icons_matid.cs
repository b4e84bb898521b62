/*
 * Holds sixteen resource paths under the "materials/" prefix as public static strings; nothing in
 * this class loads or checks them.
 */
using System;
using UnityEngine;

public class Icons_matid
{
    /// <summary>
    /// The fields are static but not readonly, so any code can reassign one and every later reader
    /// sees the new path; each value is passed on exactly as written, casing included.
    /// </summary>
    public static String godmode = "materials/GodMode";
    public static String btn_generic_hi = "materials/btn_generic_hi";
    public static String btn_generic_push = "materials/btn_generic_push";
    public static String btn_generic_reg = "materials/btn_generic_reg";
    public static String btn_close_over = "materials/btn_close_over";
    public static String btn_close_press = "materials/btn_close_press";
    public static String btn_close_reg = "materials/btn_close_reg";
    public static String btn_store_reg = "materials/btn_store_Reg";
    public static String btn_store_push = "materials/btn_store_push";
    public static String btn_store_hover = "materials/btn_store_hover";
    public static String btn_store_invalid = "materials/btn_store_invalid";
    public static String coins_1k = "materials/coins_1k";
    public static String coins_5k = "materials/coins_5k";
    public static String coins_10k = "materials/coins_10k";
    public static String coins_25k = "materials/coins_25k";
    public static String coins_50k = "materials/coins_50k";
    
}
