/*
 * Holds public static path strings under "objectives/", with each field name the lowercased final
 * segment of its value; for example, collect_gardeneel holds "objectives/collect_gardenEel" and
 * ri_stingray_empty holds "objectives/ri_stingRay_empty". It includes every field of
 * metagameicons_matid with the same name and value. It also adds the collect_gardeneel,
 * collect_tiki_trophy, collect_treasuremap, collect_antler, collect_saddleback, collect_wheel and
 * collect_clowntriggerfish pairs and a closing run of ri_ paths. Because the fields are static and
 * writable, a runtime assignment changes what every later reader gets, but only in this class.
 */
using UnityEngine;

/// <summary>
/// The class has no constructor or methods, so it serves only as a holder for these fields; an
/// instance can be created with the default constructor but adds nothing, since every field is
/// static.
/// </summary>
public class objectives_matid {
	/// <summary>
	/// collect_gardeneel and collect_yellowtang lead the list here, while metagameicons_matid has
	/// no collect_gardeneel and places collect_yellowtang at the end of its fish block.
	/// </summary>
	public static string 	collect_gardeneel = "objectives/collect_gardenEel";
	public static string 	collect_gardeneel_empty = "objectives/collect_gardenEel_empty";
	public static string 	collect_yellowtang = "objectives/collect_yellowTang";
	public static string 	collect_yellowtang_empty = "objectives/collect_yellowTang_empty";
	/// <summary>
	/// From here to collect_tiki_empty, the list repeats the metagameicons_matid entries in the
	/// same order and with identical strings.
	/// </summary>
	public static string 	collect_starfish = "objectives/collect_starfish";
	public static string 	collect_starfish_2 = "objectives/collect_starfish_2";
	public static string 	collect_starfish_3 = "objectives/collect_starfish_3";
	public static string 	collect_starfish_4 = "objectives/collect_starfish_4";
	public static string 	collect_starfish_5 = "objectives/collect_starfish_5";
	public static string 	collect_starfish_6 = "objectives/collect_starfish_6";
	public static string 	collect_starfish_empty = "objectives/collect_starfish_empty";
	public static string 	collect_key = "objectives/collect_key";
	public static string 	collect_key_empty = "objectives/collect_key_empty";
	public static string 	collect_ancientjar = "objectives/collect_ancientjar";
	public static string 	collect_ancientjar_empty = "objectives/collect_ancientjar_empty";
	public static string 	collect_ancientjar_2 = "objectives/collect_ancientjar_2";
	public static string 	collect_ancientjar_2_empty = "objectives/collect_ancientjar_2_empty";
	public static string 	collect_statue = "objectives/collect_statue";
	public static string 	collect_statue_empty = "objectives/collect_statue_empty";
	/// <summary>
	/// As in the other class, the crystal has five coloured full paths and one shared
	/// collect_crystal_empty, with no uncoloured collect_crystal field.
	/// </summary>
	public static string 	collect_crystal_green = "objectives/collect_crystal_green";
	public static string 	collect_crystal_pink = "objectives/collect_crystal_pink";
	public static string 	collect_crystal_blue = "objectives/collect_crystal_blue";
	public static string 	collect_crystal_red = "objectives/collect_crystal_red";
	public static string 	collect_crystal_yellow = "objectives/collect_crystal_yellow";
	public static string 	collect_crystal_empty = "objectives/collect_crystal_empty";
	public static string 	collect_pirateflag = "objectives/collect_pirateflag";
	public static string 	collect_pirateflag_empty = "objectives/collect_pirateflag_empty";
	public static string 	collect_shipinbottle_1 = "objectives/collect_shipinbottle_1";
	public static string 	collect_shipinbottle_1_empty = "objectives/collect_shipinbottle_1_empty";
	public static string 	collect_shipinbottle_2 = "objectives/collect_shipinbottle_2";
	public static string 	collect_shipinbottle_2_empty = "objectives/collect_shipinbottle_2_empty";
	public static string 	collect_shipinbottle_3 = "objectives/collect_shipinbottle_3";
	public static string 	collect_shipinbottle_3_empty = "objectives/collect_shipinbottle_3_empty";
	public static string 	collect_shipinbottle_4 = "objectives/collect_shipinbottle_4";
	public static string 	collect_shipinbottle_4_empty = "objectives/collect_shipinbottle_4_empty";
	public static string 	collect_shipinbottle_5 = "objectives/collect_shipinbottle_5";
	public static string 	collect_shipinbottle_5_empty = "objectives/collect_shipinbottle_5_empty";
	/// <summary>
	/// collect_none sits between the shipinbottle and cowry paths, at the same place COLLECT_NONE
	/// holds in metagameicons.ID.
	/// </summary>
	public static string 	collect_none = "objectives/collect_none";
	public static string 	collect_cowry_1 = "objectives/collect_cowry_1";
	public static string 	collect_cowry_1_empty = "objectives/collect_cowry_1_empty";
	public static string 	collect_cowry_2 = "objectives/collect_cowry_2";
	public static string 	collect_cowry_2_empty = "objectives/collect_cowry_2_empty";
	public static string 	collect_hermit_1 = "objectives/collect_hermit_1";
	public static string 	collect_hermit_1_empty = "objectives/collect_hermit_1_empty";
	public static string 	collect_hermit_2 = "objectives/collect_hermit_2";
	public static string 	collect_hermit_2_empty = "objectives/collect_hermit_2_empty";
	public static string 	collect_scallup = "objectives/collect_scallup";
	public static string 	collect_scallup_empty = "objectives/collect_scallup_empty";
	public static string 	collect_tiki = "objectives/collect_tiki";
	public static string 	collect_tiki_empty = "objectives/collect_tiki_empty";
	/// <summary>
	/// collect_tiki_trophy and collect_treasuremap, each with an _empty form, exist only in this
	/// class and have no metagameicons.ID value.
	/// </summary>
	public static string 	collect_tiki_trophy = "objectives/collect_tiki_trophy";
	public static string 	collect_tiki_trophy_empty = "objectives/collect_tiki_trophy_empty";
	public static string 	collect_treasuremap = "objectives/collect_treasureMap";
	public static string 	collect_treasuremap_empty = "objectives/collect_treasureMap_empty";
	public static string 	collect_cutlass = "objectives/collect_cutlass";
	public static string 	collect_cutlass_empty = "objectives/collect_cutlass_empty";
	/// <summary>
	/// Unlike metagameicons_matid, the coral _empty run here includes collect_softcoral2_empty.
	/// collect_coral_blob_empty still pairs with collect_coral_blob_pink, and
	/// collect_coral_eagleeye still has no _empty form.
	/// </summary>
	public static string 	collect_coral_gorgonian_empty = "objectives/collect_coral_gorgonian_empty";
	public static string 	collect_coral_sun_empty = "objectives/collect_coral_sun_empty";
	public static string 	collect_coral_blob_empty = "objectives/collect_coral_blob_empty";
	public static string 	collect_softcoral2_empty = "objectives/collect_softcoral2_empty";
	public static string 	collect_coral_tree_empty = "objectives/collect_coral_tree_empty";
	public static string 	collect_coral_gorgonian = "objectives/collect_coral_gorgonian";
	public static string 	collect_coral_sun = "objectives/collect_coral_sun";
	public static string 	collect_coral_blob_pink = "objectives/collect_coral_blob_pink";
	public static string 	collect_coral_eagleeye = "objectives/collect_coral_eagleEye";
	public static string 	collect_softcoral2 = "objectives/collect_softcoral2";
	public static string 	collect_coral_tree = "objectives/collect_coral_tree";
	public static string 	collect_anenome = "objectives/collect_anenome";
	public static string 	collect_anenome_empty = "objectives/collect_anenome_empty";
	/// <summary>
	/// The collect_antler, collect_saddleback and collect_wheel pairs appear only in this class,
	/// each with its _empty path directly after the full one.
	/// </summary>
	public static string 	collect_antler = "objectives/collect_antler";
	public static string 	collect_antler_empty = "objectives/collect_antler_empty";
	public static string 	collect_saddleback = "objectives/collect_saddleback";
	public static string 	collect_saddleback_empty = "objectives/collect_saddleback_empty";
	public static string 	collect_wheel = "objectives/collect_wheel";
	public static string 	collect_wheel_empty = "objectives/collect_wheel_empty";
	/// <summary>
	/// Full fish paths, then their _empty forms in the same order. This copy adds
	/// collect_clowntriggerfish, gives collect_triggerfish_picasso an _empty form, and keeps
	/// collect_yellowtang at the top of the class instead of in this block.
	/// </summary>
	public static string 	collect_angler_deepsea = "objectives/collect_angler_deepsea";
	public static string 	collect_barracuda = "objectives/collect_barracuda";
	public static string 	collect_clownfish_percula = "objectives/collect_clownfish_percula";
	public static string 	collect_clowntriggerfish = "objectives/collect_clownTriggerfish";
	public static string 	collect_giantclam = "objectives/collect_giantClam";
	public static string 	collect_powderbluetang = "objectives/collect_powderblueTang";
	public static string 	collect_pyramidbutterfly = "objectives/collect_pyramidButterfly";
	public static string 	collect_triggerfish_humuhumu = "objectives/collect_triggerfish_HumuHumu";
	public static string 	collect_triggerfish_picasso = "objectives/collect_triggerfish_picasso";
	/// <summary>
	/// Each _empty value is its full-form value with "_empty" appended, keeping casing such as
	/// clownTriggerfish and HumuHumu.
	/// </summary>
	public static string 	collect_angler_deepsea_empty = "objectives/collect_angler_deepsea_empty";
	public static string 	collect_barracuda_empty = "objectives/collect_barracuda_empty";
	public static string 	collect_clownfish_percula_empty = "objectives/collect_clownfish_percula_empty";
	public static string 	collect_clowntriggerfish_empty = "objectives/collect_clownTriggerfish_empty";
	public static string 	collect_giantclam_empty = "objectives/collect_giantClam_empty";
	public static string 	collect_powderbluetang_empty = "objectives/collect_powderblueTang_empty";
	public static string 	collect_pyramidbutterfly_empty = "objectives/collect_pyramidButterfly_empty";
	public static string 	collect_triggerfish_humuhumu_empty = "objectives/collect_triggerfish_HumuHumu_empty";
	public static string 	collect_triggerfish_picasso_empty = "objectives/collect_triggerfish_picasso_empty";
	/// <summary>
	/// The ri_ entries drop the collect_ prefix and exist only as _empty paths, with no full-form
	/// field in either class. Their values keep mixed case such as triggerFish and stingRay, so
	/// exact string matches need that casing.
	/// </summary>
	public static string 	ri_triggerfish_queen_empty = "objectives/ri_triggerFish_queen_empty";
	public static string 	ri_spotted_eagleray_empty = "objectives/ri_spotted_eagleray_empty";
	public static string 	ri_stingray_empty = "objectives/ri_stingRay_empty";
	public static string 	ri_greenseaturtle_empty = "objectives/ri_greenSeaTurtle_empty";
	public static string 	ri_ornatebutterfly_empty = "objectives/ri_ornateButterfly_empty";
	public static string 	ri_greyreefshark_empty = "objectives/ri_greyReefShark_empty";
	/// <summary>
	/// Differs from ri_stingray_empty only by the Spotted part, so a prefix match on
	/// "objectives/ri_stingRay" finds both values.
	/// </summary>
	public static string 	ri_stingrayspotted_empty = "objectives/ri_stingRaySpotted_empty";
}
