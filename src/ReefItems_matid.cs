/*
 * Lists resource paths for reef item materials, each the "materials/" prefix followed by a name,
 * as public static strings. It covers every ReefItems.ID item and also many items with no ID
 * there, such as anemone variants, damsels and trophies. Each field name is the lowercased form of
 * the path's last segment, and for items that have an ID it is also the lowercased ID name, which
 * is the form ReefItems.FindIDFromName accepts; the full path does not match, so
 * FindIDFromName("materials/ri_conch") returns None.
 */
using System;
using UnityEngine;

public class ReefItems_matid
{
	/// <summary>
	/// ri_anenome is the only anemone path with a ReefItems.ID member, RI_ANENOME; the five
	/// suffixed variants below have none, so ReefItems cannot draw them from its atlas.
	/// </summary>
	public static String ri_anenome = "materials/ri_anenome";
	public static String ri_anenome_white = "materials/ri_anenome_white";
	public static String ri_anenome_whiteblue = "materials/ri_anenome_whiteBlue";
	public static String ri_anenome_whitered = "materials/ri_anenome_whiteRed";
	public static String ri_anenome_whiteyellow = "materials/ri_anenome_whiteYellow";
	public static String ri_anenome_yellow = "materials/ri_anenome_Yellow";
	/// <summary>
	/// Declaration order does not follow ReefItems.ID values, since extra paths are interleaved;
	/// nothing here maps a field to an index, so match entries by name.
	/// </summary>
	public static String ri_conch = "materials/ri_conch";
	public static String ri_angler_wartskin = "materials/ri_angler_wartskin";
	public static String ri_barracuda = "materials/ri_barracuda";
	/// <summary>
	/// ri_barrel and ri_box have no ReefItems.ID member; ri_crab_box further down is a separate
	/// path that maps to RI_CRAB_BOX.
	/// </summary>
	public static String ri_barrel = "materials/ri_barrel";
	public static String ri_box = "materials/ri_box";
	/// <summary>
	/// The path keeps mixed case, ri_blackTipReefShark, while the field is lowercase and the ID
	/// name uppercase; the string is passed on exactly as written.
	/// </summary>
	public static String ri_blacktipreefshark = "materials/ri_blackTipReefShark";
	public static String ri_braincoral_pink = "materials/ri_brainCoral_pink";
	public static String ri_butterfly1 = "materials/ri_butterfly1";
	public static String ri_butterfly2 = "materials/ri_butterfly2";
	public static String ri_butterfly3 = "materials/ri_butterfly3";
	/// <summary>
	/// The cannon and cutlass paths, like the trophy paths and ri_ships_wheel later, have no
	/// ReefItems.ID member.
	/// </summary>
	public static String ri_cannon_barrel = "materials/ri_cannon_barrel";
	public static String ri_cannon_withbase = "materials/ri_cannon_withBase";
	public static String ri_cutlass = "materials/ri_cutlass";
	public static String ri_clowntriggerfish = "materials/ri_clownTriggerfish";
	public static String ri_coral_catspaw = "materials/ri_coral_catspaw";
	/// <summary>
	/// Among the coral paths only catspaw (three paths), fireslab, lobedbrain, staghorn1 and
	/// coralpillar have ReefItems.ID members; antler, fan, eagleeye, blob, sun, shelf and tree do
	/// not.
	/// </summary>
	public static String ri_coral_antler = "materials/ri_coral_antler";
	public static String ri_coral_catspaw_2 = "materials/ri_coral_catspaw_2";
	public static String ri_coral_catspaw_3 = "materials/ri_coral_catspaw_3";
	public static String ri_coral_fireslab = "materials/ri_coral_fireslab";
	public static String ri_coral_fan = "materials/ri_coral_fan";
	/// <summary>
	/// Prefix casing varies between entries, here "ri_Coral_" against "ri_coral_" elsewhere, so
	/// paths cannot be rebuilt by lowercasing a field name.
	/// </summary>
	public static String ri_coral_eagleeye = "materials/ri_Coral_eagleEye";
	public static String ri_coral_blob_blue = "materials/ri_coral_blob_blue";
	public static String ri_coral_blob_pink = "materials/ri_coral_blob_pink";
	public static String ri_coral_sun = "materials/ri_Coral_sun";
	public static String ri_coral_lobedbrain = "materials/ri_coral_lobedBrain";
	public static String ri_coral_staghorn1 = "materials/ri_coral_staghorn1";
	public static String ri_coralpillar = "materials/ri_coralPillar";
	public static String ri_coral_shelf_pink = "materials/ri_coral_shelf_pink";
	public static String ri_coral_shelf_orange = "materials/ri_coral_shelf_orange";
	public static String ri_coral_tree = "materials/ri_Coral_tree";
	public static String ri_gorgonian_soft_coral = "materials/ri_gorgonian_soft_coral";
	/// <summary>
	/// The four trophy paths and ri_pileofgold have no ReefItems.ID member.
	/// </summary>
	public static String ri_trophy_pirate = "materials/ri_trophy_pirate";
	public static String ri_trophy_reef = "materials/ri_trophy_reef";
	public static String ri_trophy_turtle = "materials/ri_trophy_turtle";
	public static String ri_trophy_volcano = "materials/ri_trophy_volcano";
	public static String ri_pileofgold = "materials/ri_pileOfGold";
	/// <summary>
	/// The nine crab paths map one to one to RI_CRAB_BOX through RI_CRAB_VIOLET.
	/// </summary>
	public static String ri_crab_box = "materials/ri_crab_box";
	public static String ri_crab_dungenous = "materials/ri_crab_dungenous";
	public static String ri_crab_guard = "materials/ri_crab_guard";
	public static String ri_crab_orangefiddler = "materials/ri_crab_orangeFiddler";
	public static String ri_crab_rainbow = "materials/ri_crab_rainbow";
	public static String ri_crab_rock = "materials/ri_crab_rock";
	public static String ri_crab_seacucumber = "materials/ri_crab_seacucumber";
	public static String ri_crab_spider = "materials/ri_crab_spider";
	public static String ri_crab_violet = "materials/ri_crab_violet";
	/// <summary>
	/// None of the eight damsel paths here has a ReefItems.ID member; the only damsel with one is
	/// ri_yellowtaildamsel near the end, whose name puts the species before "damsel".
	/// </summary>
	public static String ri_damselazure = "materials/ri_DamselAzure";
	public static String ri_damselbluefin = "materials/ri_DamselBlueFin";
	public static String ri_damselfairybasslet = "materials/ri_DamselFairyBasslet";
	public static String ri_damsellongfin = "materials/ri_DamselLongfin";
	public static String ri_damselpowderblue = "materials/ri_DamselPowderBlue";
	public static String ri_damselneonvelvet = "materials/ri_DamselNeonVelvet";
	public static String ri_damselthreestripe = "materials/ri_DamselthreeStripe";
	public static String ri_damselyellowtail = "materials/ri_DamselYellowtail";
	/// <summary>
	/// The eel paths spell Eel with a capital E, while RI_EELGARDEN and the other eel IDs match the
	/// lowercase field names.
	/// </summary>
	public static String ri_eelgarden = "materials/ri_EelGarden";
	public static String ri_eelwhitemouth = "materials/ri_EelWhitemouth";
	public static String ri_eelyellowmargin = "materials/ri_EelYellowMargin";
	public static String ri_eelzebra = "materials/ri_EelZebra";
	public static String ri_giantclam = "materials/ri_giantClam";
	public static String ri_greenseaturtle = "materials/ri_greenSeaTurtle";
	public static String ri_greyreefshark = "materials/ri_greyReefShark";
	public static String ri_grouper1 = "materials/ri_grouper1";
	public static String ri_grouper2 = "materials/ri_grouper2";
	public static String ri_grouper3 = "materials/ri_grouper3";
	public static String ri_hammerheadshark = "materials/ri_hammerheadShark";
	public static String ri_lionfish1 = "materials/ri_lionfish1";
	public static String ri_lionfish2 = "materials/ri_lionfish2";
	public static String ri_lionfish3 = "materials/ri_lionfish3";
	public static String ri_lobster_bullseye = "materials/ri_lobster_bullseye";
	public static String ri_lobster_calico = "materials/ri_lobster_calico";
	public static String ri_lobster_carabean = "materials/ri_lobster_carabean";
	public static String ri_longnosehawkfish = "materials/ri_longNoseHawkfish";
	public static String ri_mantaray = "materials/ri_mantaray";
	public static String ri_octopus_medium = "materials/ri_octopus_medium";
	public static String ri_octopus_small = "materials/ri_octopus_small";
	public static String ri_ornatebutterfly = "materials/ri_ornateButterfly";
	/// <summary>
	/// ri_clownfishpercula and the paths from ri_snapper_bluestriped to ri_triggerfishpicaso have
	/// no ReefItems.ID member; ri_clowntriggerfish above does map to RI_CLOWNTRIGGERFISH.
	/// </summary>
	public static String ri_clownfishpercula = "materials/ri_clownfishPercula";
	public static String ri_peppermintangelfish = "materials/ri_peppermintAngelfish";
	public static String ri_powderbluetang = "materials/ri_powderBlueTang";
	public static String ri_snapper_bluestriped = "materials/ri_snapper_blueStriped";
	public static String ri_triggerfish_queen = "materials/ri_triggerFish_queen";
	public static String ri_triggerfishhumuhumu = "materials/ri_triggerfishHumuHumu";
	public static String ri_triggerfishpicaso = "materials/ri_triggerfishPicaso";
	public static String ri_prawn_tiger = "materials/ri_prawn_tiger";
	public static String ri_puffer1 = "materials/ri_puffer1";
	public static String ri_puffer2 = "materials/ri_puffer2";
	public static String ri_puffer3 = "materials/ri_puffer3";
	public static String ri_pyramidbutterfly = "materials/ri_pyramidButterfly";
	public static String ri_saddlebackbutterfly = "materials/ri_saddlebackButterfly";
	public static String ri_seapen = "materials/ri_seaPen";
	public static String ri_shrimp_banded = "materials/ri_shrimp_banded";
	public static String ri_shrimpharlequin = "materials/ri_shrimpHarlequin";
	public static String ri_shrimphingedbeak = "materials/ri_shrimpHingedBeak";
	public static String ri_shrimpredstriped = "materials/ri_shrimpRedStriped";
	/// <summary>
	/// ri_softcoral maps to RI_SOFTCORAL, while ri_gorgonian_soft_coral above has no ID;
	/// ri_ships_wheel next has none either.
	/// </summary>
	public static String ri_softcoral = "materials/ri_softCoral";
	public static String ri_ships_wheel = "materials/ri_ships_wheel";
	public static String ri_spotted_eagleray = "materials/ri_spotted_eagleray";
	public static String ri_starfish_orange = "materials/ri_starfish_orange";
	public static String ri_starfish_peach = "materials/ri_starfish_peach";
	public static String ri_starfish_red = "materials/ri_starfish_red";
	public static String ri_starfish_yellow = "materials/ri_starfish_yellow";
	/// <summary>
	/// The numbered starfish paths map to RI_STARFISH1 through RI_STARFISH6, separate from the four
	/// named starfish IDs above them.
	/// </summary>
	public static String ri_starfish1 = "materials/ri_starfish1";
	public static String ri_starfish2 = "materials/ri_starfish2";
	public static String ri_starfish3 = "materials/ri_starfish3";
	public static String ri_starfish4 = "materials/ri_starfish4";
	public static String ri_starfish5 = "materials/ri_starfish5";
	public static String ri_starfish6 = "materials/ri_starfish6";
	public static String ri_statue_torso = "materials/ri_statue_torso";
	public static String ri_stingray = "materials/ri_stingRay";
	public static String ri_stingrayspotted = "materials/ri_stingRaySpotted";
	public static String ri_submarine = "materials/ri_submarine";
	public static String ri_threadfinbutterfly = "materials/ri_threadfinButterfly";
	public static String ri_treasurechest = "materials/ri_treasureChest";
	public static String ri_tubesponge = "materials/ri_tubeSponge";
	public static String ri_tubeworm = "materials/ri_tubeWorm";
	public static String ri_vase1 = "materials/ri_vase1";
	public static String ri_vase2 = "materials/ri_vase2";
	public static String ri_whitetipreefshark = "materials/ri_whiteTipReefShark";
	public static String ri_yellowtaildamsel = "materials/ri_yellowtailDamsel";
	/// <summary>
	/// Last entry, mapping to RI_YELLOWTANG, the last ReefItems.ID member before None; the fields
	/// are static and not readonly, so any code can reassign a path.
	/// </summary>
	public static String ri_yellowtang = "materials/ri_yellowTang";
}
