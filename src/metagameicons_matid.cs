/*
 * Holds a flat set of public static strings, each a path under "objectives/" whose last segment,
 * lowercased, gives the field's name; for example, collect_giantclam holds
 * "objectives/collect_giantClam". The class has only these fields, so callers read a path straight
 * from a field. The fields are static but neither readonly nor const, so an assignment anywhere
 * changes the value every later reader sees, and none of them can serve as a switch case label.
 */
using UnityEngine;

/// <summary>
/// Every field here also appears in objectives_matid with the same name and string. The two copies
/// are separate, so editing one leaves the other unchanged.
/// </summary>
public class metagameicons_matid {
	/// <summary>
	/// Entries from collect_starfish to collect_cutlass_empty follow the order of the
	/// metagameicons.ID names, lowercased, except that the single COLLECT_CRYSTAL there becomes
	/// five coloured crystal paths here.
	/// </summary>
	public static string 	collect_starfish = "objectives/collect_starfish";
	public static string 	collect_starfish_2 = "objectives/collect_starfish_2";
	public static string 	collect_starfish_3 = "objectives/collect_starfish_3";
	public static string 	collect_starfish_4 = "objectives/collect_starfish_4";
	public static string 	collect_starfish_5 = "objectives/collect_starfish_5";
	public static string 	collect_starfish_6 = "objectives/collect_starfish_6";
	/// <summary>
	/// The six starfish paths above share this single _empty path.
	/// </summary>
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
	/// The five colour variants share the one collect_crystal_empty path below; no uncoloured
	/// collect_crystal field exists, so the lowercased name of COLLECT_CRYSTAL matches no field.
	/// </summary>
	public static string 	collect_crystal_green = "objectives/collect_crystal_green";
	public static string 	collect_crystal_pink = "objectives/collect_crystal_pink";
	public static string 	collect_crystal_blue = "objectives/collect_crystal_blue";
	public static string 	collect_crystal_red = "objectives/collect_crystal_red";
	public static string 	collect_crystal_yellow = "objectives/collect_crystal_yellow";
	public static string 	collect_crystal_empty = "objectives/collect_crystal_empty";
	public static string 	collect_pirateflag = "objectives/collect_pirateflag";
	public static string 	collect_pirateflag_empty = "objectives/collect_pirateflag_empty";
	/// <summary>
	/// Each numbered shipinbottle path has its own _empty path, unlike the starfish set, which
	/// shares one.
	/// </summary>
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
	/// Matches COLLECT_NONE in metagameicons.ID by lowercased name and sits at the same place in
	/// the order.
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
	public static string 	collect_cutlass = "objectives/collect_cutlass";
	public static string 	collect_cutlass_empty = "objectives/collect_cutlass_empty";
	/// <summary>
	/// Coral paths list the _empty forms first. collect_coral_blob_empty pairs with
	/// collect_coral_blob_pink, while collect_coral_eagleeye and collect_softcoral2 have no _empty
	/// field in this class.
	/// </summary>
	public static string 	collect_coral_gorgonian_empty = "objectives/collect_coral_gorgonian_empty";
	public static string 	collect_coral_sun_empty = "objectives/collect_coral_sun_empty";
	public static string 	collect_coral_blob_empty = "objectives/collect_coral_blob_empty";
	public static string 	collect_coral_tree_empty = "objectives/collect_coral_tree_empty";
	public static string 	collect_coral_gorgonian = "objectives/collect_coral_gorgonian";
	public static string 	collect_coral_sun = "objectives/collect_coral_sun";
	public static string 	collect_coral_blob_pink = "objectives/collect_coral_blob_pink";
	/// <summary>
	/// The value keeps the mixed case eagleEye while the field name is all lowercase; string
	/// equality with == is case-sensitive, so "objectives/collect_coral_eagleeye" would not equal
	/// this value.
	/// </summary>
	public static string 	collect_coral_eagleeye = "objectives/collect_coral_eagleEye";
	public static string 	collect_softcoral2 = "objectives/collect_softcoral2";
	public static string 	collect_coral_tree = "objectives/collect_coral_tree";
	public static string 	collect_anenome = "objectives/collect_anenome";
	public static string 	collect_anenome_empty = "objectives/collect_anenome_empty";
	/// <summary>
	/// Fish paths come as a block of full forms followed by a block of _empty forms in the same
	/// order. collect_triggerfish_picasso has no _empty partner here, and collect_yellowtang and
	/// its _empty form close each block.
	/// </summary>
	public static string 	collect_angler_deepsea = "objectives/collect_angler_deepsea";
	public static string 	collect_barracuda = "objectives/collect_barracuda";
	public static string 	collect_clownfish_percula = "objectives/collect_clownfish_percula";
	public static string 	collect_giantclam = "objectives/collect_giantClam";
	public static string 	collect_powderbluetang = "objectives/collect_powderblueTang";
	public static string 	collect_pyramidbutterfly = "objectives/collect_pyramidButterfly";
	public static string 	collect_triggerfish_humuhumu = "objectives/collect_triggerfish_HumuHumu";
	public static string 	collect_triggerfish_picasso = "objectives/collect_triggerfish_picasso";
	public static string 	collect_yellowtang = "objectives/collect_yellowTang";
	/// <summary>
	/// Each _empty path below is its full-form path with "_empty" appended, mixed case included,
	/// for example "collect_giantClam" and "collect_giantClam_empty".
	/// </summary>
	public static string 	collect_angler_deepsea_empty = "objectives/collect_angler_deepsea_empty";
	public static string 	collect_barracuda_empty = "objectives/collect_barracuda_empty";
	public static string 	collect_clownfish_percula_empty = "objectives/collect_clownfish_percula_empty";
	public static string 	collect_giantclam_empty = "objectives/collect_giantClam_empty";
	public static string 	collect_powderbluetang_empty = "objectives/collect_powderblueTang_empty";
	public static string 	collect_pyramidbutterfly_empty = "objectives/collect_pyramidButterfly_empty";
	public static string 	collect_triggerfish_humuhumu_empty = "objectives/collect_triggerfish_HumuHumu_empty";
	public static string 	collect_yellowtang_empty = "objectives/collect_yellowTang_empty";
}
