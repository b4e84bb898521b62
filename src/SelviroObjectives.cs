/*
 * Builds the game's objective catalogue and decides which objectives are live. Start hands
 * DelayStart to GameState. DelayStart then constructs every SelviroObjectiveItem, chains the nine
 * sea-star sets by passing each the previous one, gives the star sets their materials and
 * registers a completion callback with MissionManager. The static helpers work over
 * MissionManager's missions: UpdateMissionList resets which are active, FindObjective and
 * IsObjectiveActive search by title or key, and GetActiveSeaStar reads the star-set statics. Those
 * statics stay null until DelayStart has run, so any caller of GetActiveSeaStar depends on that
 * order.
 */
using UnityEngine;
using System;

public class SelviroObjectives : MonoBehaviour {

  /// <summary>
  /// Unity serializes these public materials, so they can be set in the Inspector; DelayStart
  /// copies them in order onto the nine star sets as AuxillaryMaterial.
  /// </summary>
  public Material seaStarMat1;
  public Material seaStarMat2;
  public Material seaStarMat3;
  public Material seaStarMat4;
  public Material seaStarMat5;
  public Material seaStarMat6;
  public Material seaStarMat7;
  public Material seaStarMat8;
  public Material seaStarMat9;
  /// <summary>
  /// The objectives are static so the static helpers can reach them without an instance; each is
  /// null until DelayStart assigns it.
  /// </summary>
  public static  SelviroObjectiveItem Collect10Stars_1;
  public static  SelviroObjectiveItem Collect10Stars_2;
  public static  SelviroObjectiveItem Collect10Stars_3;
  public static  SelviroObjectiveItem Collect10Stars_4;
  public static  SelviroObjectiveItem Collect10Stars_5;
  public static  SelviroObjectiveItem Collect10Stars_6;
  public static  SelviroObjectiveItem Collect10Stars_7;
  public static  SelviroObjectiveItem Collect10Stars_8;
  public static  SelviroObjectiveItem Collect10Stars_9;
  
  public static  SelviroObjectiveItem DefendEggs;
  
  public static SelviroObjectiveItem UpgradeTower;
  
  public static SelviroObjectiveItem UseAllTowersOneGame;

  public static SelviroObjectiveItem UpgradeMaximum;

  public static SelviroObjectiveItem Crunch100;
  public static SelviroObjectiveItem Crunch500;
  public static SelviroObjectiveItem Crunch1000;
  
  public static SelviroObjectiveItem CrabTrap;

  public static SelviroObjectiveItem Finish1000Shells;
  public static SelviroObjectiveItem Finish3000Shells;
    
  
  SelviroObjectiveItem BopMoray;
  /// <summary>
  /// Receives every construction whose result isn't kept in a named field, so after DelayStart it
  /// holds only the last one built.
  /// </summary>
  SelviroObjectiveItem Temp;
  
  SelviroObjectiveItem CowryOne;
  SelviroObjectiveItem CowryTwo;
  SelviroObjectiveItem HermitOne;
  SelviroObjectiveItem HermitTwo;
  SelviroObjectiveItem Scallop;
  
  SelviroObjectiveItem TikiOne;
  SelviroObjectiveItem TikiTwo;
  SelviroObjectiveItem TikiThree;
  SelviroObjectiveItem TikiFour;
  SelviroObjectiveItem TikiFive;
  
  SelviroObjectiveItem Cutlass;
  SelviroObjectiveItem PirateFlag;
  SelviroObjectiveItem OldKey;
  
  SelviroObjectiveItem CrystalOne;
  SelviroObjectiveItem CrystalTwo;
  SelviroObjectiveItem CrystalThree;
  SelviroObjectiveItem CrystalFour;
  SelviroObjectiveItem CrystalFive;
  
  SelviroObjectiveItem VaseOne;
  SelviroObjectiveItem VaseTwo;
  
  SelviroObjectiveItem ShipOne;
  SelviroObjectiveItem ShipTwo;
  SelviroObjectiveItem ShipThree;
  SelviroObjectiveItem ShipFour;
  SelviroObjectiveItem ShipFive;
  SelviroObjectiveItem ShipWheel;
  
  SelviroObjectiveItem GrouperOne;
  SelviroObjectiveItem GrouperTwo;
  SelviroObjectiveItem OctopusOne;
  SelviroObjectiveItem OctopusTwo;
  SelviroObjectiveItem PufferOne;
  SelviroObjectiveItem PufferTwo;
  SelviroObjectiveItem LionFishOne;
  SelviroObjectiveItem LionFishTwo;
  SelviroObjectiveItem LongnoseOne;
  SelviroObjectiveItem LongnoseTwo;
    
  /// <summary>
  /// Rebuilds the active set in three steps: switch everything off, switch the required objectives
  /// back on, then let the manager rebuild its active list from those flags.
  /// </summary>
  public static void UpdateMissionList()
  {
    // first, make ALL missions inactive
    MissionManager.Instance.EnumerateAllMissions( 
        delegate(MissionItem i)
        {
          // First pass: every mission, including ones that are not SelviroObjectiveItem, is switched
          // off. That way the second pass starts from a clean state.
          i.IsActive = false;
          return true;
        });
    
    // then, go through again and only make the required ones active
    MissionManager.Instance.EnumerateAllMissions(
        delegate(MissionItem i)
        {
          // Second pass: only SelviroObjectiveItem missions flagged IsRequiredLevel are switched back
          // on. Other mission types stay inactive.
          SelviroObjectiveItem item = i as SelviroObjectiveItem;
          if (item == null)
          {
            return true;
          }
          if (item.IsRequiredLevel)
          {
            item.IsActive = true;
          }
          return true;
        });
                
    // Runs only after both passes, so the manager sees the final IsActive flags; its arguments are
    // passed as they stand.
    MissionManager.Instance.UpdateActiveMissionList(3, false);

    // if we are on hold, force ourselves not to be!
    MissionManager.Instance.EnumerateActiveMissions(
        delegate(MissionItem i)
        {
          i.IsOnHold = false;
          return true;
        });      
  }
  
  /// <summary>
  /// Matching ignores case because both sides are lowercased, so "OBJ_Key" finds the mission titled
  /// "obj_key". A null item throws at item.ToLower() once the first mission is checked.
  /// </summary>
  public static SelviroObjectiveItem FindObjective(string item)
  {
    MissionItem ret = null;
    MissionManager.Instance.EnumerateAllMissions(
        delegate(MissionItem i)
        {
          if (i.Title.ToLower() == item.ToLower())
          {
            ret = i;
            // Returning false ends the enumeration, so when titles repeat the first match wins.
            return false;
          }
          return true;
        });
    
    // A match that is not an SelviroObjectiveItem comes back as null, the same as no match at all.
    return ret as SelviroObjectiveItem;
  }
  
  /// <summary>
  /// Checks the sets from highest to lowest, so the highest-numbered active set wins: with sets 3
  /// and 5 active it returns set 5. If none of sets 2 to 9 is active, set 1 comes back whether it
  /// is active or not. Called before DelayStart, it throws because Collect10Stars_9 is still null.
  /// </summary>
  public static SelviroObjectiveItem GetActiveSeaStar()
  {
    if (Collect10Stars_9.IsActive)
    {
      return Collect10Stars_9;
    }
    if (Collect10Stars_8.IsActive)
    {
      return Collect10Stars_8;
    }
    if (Collect10Stars_7.IsActive)
    {
      return Collect10Stars_7;
    }
    if (Collect10Stars_6.IsActive)
    {
      return Collect10Stars_6;
    }
    if (Collect10Stars_5.IsActive)
    {
      return Collect10Stars_5;
    }
    if (Collect10Stars_4.IsActive)
    {
      return Collect10Stars_4;
    }
    if (Collect10Stars_3.IsActive)
    {
      return Collect10Stars_3;
    }
    if (Collect10Stars_2.IsActive)
    {
      return Collect10Stars_2;
    }
    
    return Collect10Stars_1;
  }
  
  /// <summary>
  /// An active objective matches in either of two ways: its title equals nameOrKey ignoring case,
  /// or nameOrKey contains its MetagameKey. For example, "bigstar" contains "star", so any active
  /// star set matches. The search stops at the first match.
  /// </summary>
  public static bool IsObjectiveActive(string nameOrKey, bool required = false)
  {
    bool ret = false;
    // Lowering nameOrKey once here serves the title comparison; the key test lowers it again,
    // which gives the same result.
    nameOrKey = nameOrKey.ToLower();
    
    int count = 0;
    MissionManager.Instance.EnumerateActiveMissions( 
        delegate(MissionItem i)
        {
          // Active missions that are not SelviroObjectiveItem are skipped and never match.
          SelviroObjectiveItem item = i as SelviroObjectiveItem;
          if (item == null)
          {
            return true;
          }
          
          // With required set, the first active objective that isn't IsRequiredLevel ends the
          // whole enumeration. Any objective after it is never checked, and because an earlier
          // match would already have stopped the loop, the result is false.
          if (required)
          {
            if (!item.IsRequiredLevel) return false;
          }
          ++count;
          
          ret |= item.Title.ToLower() == nameOrKey;
          // A null or empty key is skipped, because Contains with an empty string is true for
          // every input and would make every call match.
          if (!string.IsNullOrEmpty(item.MetagameKey))
          {
            ret |= nameOrKey.ToLower().Contains(item.MetagameKey.ToLower());
          }
          if (ret)
          {
            return false;
          }
          return true;
        });
           
    return ret;
  }
  
  /// <summary>
  /// Completion handler registered at the end of DelayStart. Missions that aren't
  /// SelviroObjectiveItem get no notification. The notification key is the title plus "_complete",
  /// so "obj_key" posts "obj_key_complete" with the objective's image.
  /// </summary>
  private void ShowObjectiveCompleteCallback(MissionItem item)
  {
    SelviroObjectiveItem objective = item as SelviroObjectiveItem;
    		
    if (objective == null)
    {
      return;
    }    
 
    NotificationManager.Instance.AddNotification(null, objective.Title + "_complete", objective.Image);
  }
  
  private void Start()
  {
    // DelayStart isn't run here but handed to GameState with a delay of 0f. Until GameState fires
    // that event, the statics and the completion callback are unset.
    GameState.Instance.AddEvent(0f, DelayStart);
  }
  
  private void DelayStart()
  {  
    DefendEggs = new SelviroObjectiveItem("obj_defendEggs", "materials/Fish Egg", 0, 1);
    
    // The fifth argument links each star set to the one before it, so set 1 takes null and sets 2
    // to 9 form a chain back to set 1. Each set must be built before the next, because the next
    // reads its field.
    Collect10Stars_1 = new SelviroObjectiveItem("obj_collect10gold", objectives_matid.collect_starfish, 0, 10, null, 0, 0, "star", 100);
    Collect10Stars_2 = new SelviroObjectiveItem("obj_collect10purple", objectives_matid.collect_starfish_2, 0, 10, Collect10Stars_1, 0, 0, "star", 100);
    Collect10Stars_3 = new SelviroObjectiveItem("obj_collect10blue", objectives_matid.collect_starfish_3, 0, 10, Collect10Stars_2, 0, 0, "star", 100);
    Collect10Stars_4 = new SelviroObjectiveItem("obj_collect10lava", objectives_matid.collect_starfish_4, 0, 10, Collect10Stars_3, 0, 0, "star", 100);
    Collect10Stars_5 = new SelviroObjectiveItem("obj_collect10spec", objectives_matid.collect_starfish_5, 0, 10, Collect10Stars_4, 0, 0, "star", 100);
    Collect10Stars_6 = new SelviroObjectiveItem("obj_collect10Choc", objectives_matid.collect_starfish_6, 0, 10, Collect10Stars_5, 0, 0, "star", 100);
    // Sets 7 to 9 have no icon of their own and reuse set 6's; each keeps its progress under its own title.
    Collect10Stars_7 = new SelviroObjectiveItem("obj_collect10star7", objectives_matid.collect_starfish_6, 0, 10, Collect10Stars_6, 0, 0, "star", 100);
    Collect10Stars_8 = new SelviroObjectiveItem("obj_collect10star8", objectives_matid.collect_starfish_6, 0, 10, Collect10Stars_7, 0, 0, "star", 100);
    Collect10Stars_9 = new SelviroObjectiveItem("obj_collect10star9", objectives_matid.collect_starfish_6, 0, 10, Collect10Stars_8, 0, 0, "star", 100);
        
		// Ship, pirate, shell and coral objectives take an achievement found by key. The lookups
		// need SelviroAchievements to be set up by the time DelayStart runs.
		ShipOne = new SelviroObjectiveItem("obj_ship1", objectives_matid.collect_shipinbottle_1, 0, 1, null, 1, 3, "ship", 0, 0, null, null, SelviroAchievements.FindAchievement("shipcollector"));
		// Each ship passes the result of its own FindAchievement("shipcollector") lookup; all five
		// use the same key.
		ShipTwo = new SelviroObjectiveItem("obj_ship2", objectives_matid.collect_shipinbottle_2, 0, 1, null, 3, 3, "ship", 0, 0, null, null, SelviroAchievements.FindAchievement("shipcollector"));
		ShipThree = new SelviroObjectiveItem("obj_ship3", objectives_matid.collect_shipinbottle_3, 0, 1, null, 2, 7, "ship", 0, 0, null, null, SelviroAchievements.FindAchievement("shipcollector"));
		ShipFour = new SelviroObjectiveItem("obj_ship4", objectives_matid.collect_shipinbottle_4, 0, 1, null, 3, 1, "ship", 0, 0, null, null, SelviroAchievements.FindAchievement("shipcollector"));
		ShipFive = new SelviroObjectiveItem("obj_ship5", objectives_matid.collect_shipinbottle_5, 0, 1, null, 2, 5, "ship", 0, 0, null, null, SelviroAchievements.FindAchievement("shipcollector"));
		OldKey = new SelviroObjectiveItem("obj_key", objectives_matid.collect_key, 0, 1, null, 3, 2, "key", 0, 0, null, null, SelviroAchievements.FindAchievement("pirates"));
	
		// Unlike the other pirate items, the wheel and the cutlass pass two extra string
		// arguments, "D" with "8" and "D" with "9", where their neighbours pass null.
		ShipWheel = new SelviroObjectiveItem("obj_shipwheel", objectives_matid.collect_wheel, 0, 1, null, 3, 5, "wheel", 0, 0, "D", "8", SelviroAchievements.FindAchievement("pirates"));
		PirateFlag = new SelviroObjectiveItem("obj_flag", objectives_matid.collect_pirateflag, 0, 1, null, 2, 8, "flag", 0, 0, null, null, SelviroAchievements.FindAchievement("pirates"));
		Cutlass = new SelviroObjectiveItem("obj_cutlass", objectives_matid.collect_cutlass, 0, 1, null, 3, 6, "cutlass", 0, 0, "D", "9", SelviroAchievements.FindAchievement("pirates"));
		Temp = new SelviroObjectiveItem("obj_treasuremap", objectives_matid.collect_treasuremap, 0, 1, null, 3, 7, "treasuremap", 0, 0, null, null, SelviroAchievements.FindAchievement("pirates"));
    
    CowryOne = new SelviroObjectiveItem("obj_cowry1", objectives_matid.collect_cowry_1, 0, 1, null, 1, 2, "cowry", 0, 0, "I", "11", SelviroAchievements.FindAchievement("conchquest"));
    CowryTwo = new SelviroObjectiveItem("obj_cowry2", objectives_matid.collect_cowry_2, 0, 1, null, 1, 5, "cowry", 0, 0, "I", "12", SelviroAchievements.FindAchievement("conchquest"));
    HermitOne = new SelviroObjectiveItem("obj_hermit1", objectives_matid.collect_hermit_1, 0, 1, null, 1, 4, "hermit", 0, 0, "I", "13", SelviroAchievements.FindAchievement("conchquest"));
    HermitTwo = new SelviroObjectiveItem("obj_hermit2", objectives_matid.collect_hermit_2, 0, 1, null, 1, 7, "hermit", 0, 0, "I", "14", SelviroAchievements.FindAchievement("conchquest"));
    Scallop = new SelviroObjectiveItem("obj_scallop", objectives_matid.collect_scallup, 0, 1, null, 1, 8, "scallup", 0, 0, "I", "14", SelviroAchievements.FindAchievement("conchquest"));
    // Items built without a trailing achievement argument use a shorter constructor form and are
    // tied to no achievement here.
    Temp = new SelviroObjectiveItem("obj_pyramid", objectives_matid.collect_pyramidbutterfly, 0, 1, null, 0, 0, "pyramid", 0, 0, "F", "27");
    Temp = new SelviroObjectiveItem("obj_yellowtang", objectives_matid.collect_yellowtang, 0, 1, null, 0, 0, "tang", 0, 0, "F", "35");
    // This is the only objective in the list whose icon comes from metagameicons_matid rather than
    // objectives_matid or ReefItems_matid.
    Temp = new SelviroObjectiveItem("obj_giantclam", metagameicons_matid.collect_giantclam, 0, 1, null, 1, 2, "clam", 0, 0, "I", "1");
    Temp = new SelviroObjectiveItem("obj_percula", objectives_matid.collect_clownfish_percula, 0, 1, null, 0, 0, "percula", 0, 0, "F", "38");
    Temp = new SelviroObjectiveItem("obj_powderblue", objectives_matid.collect_powderbluetang, 0, 1, null, 0, 0, "powder", 0, 0, "F", "23");
    Temp = new SelviroObjectiveItem("obj_barracuda", objectives_matid.collect_barracuda, 0, 1, null, 0, 0, "barracuda", 0, 0, "F", "0");
    Temp = new SelviroObjectiveItem("obj_saddleback", objectives_matid.collect_saddleback, 0, 1, null, 0, 0, "saddle", 0, 0, "F", "28");  
    
    // The coral items find their achievement by the key "coralcollector"; antler coral and the
    // items after it take none.
    Temp = new SelviroObjectiveItem("obj_suncoral", objectives_matid.collect_coral_sun, 0, 1, null, 2, 1, "sun", 0, 0, "o", "10", SelviroAchievements.FindAchievement("coralcollector"));
    Temp = new SelviroObjectiveItem("obj_eagleeye", objectives_matid.collect_coral_eagleeye, 0, 1, null, 2, 6, "eagle", 0, 0, "o", "12", SelviroAchievements.FindAchievement("coralcollector"));
    Temp = new SelviroObjectiveItem("obj_treecoral", objectives_matid.collect_coral_tree, 0, 1, null, 2, 3, "tree", 0, 0, "o", "9", SelviroAchievements.FindAchievement("coralcollector"));
    Temp = new SelviroObjectiveItem("obj_softcoral", objectives_matid.collect_softcoral2, 0, 1, null, 2, 8, "soft", 0, 0, "o", "11", SelviroAchievements.FindAchievement("coralcollector"));
    Temp = new SelviroObjectiveItem("obj_blobcoral", objectives_matid.collect_coral_blob_pink, 0, 1, null, 2, 7, "blob", 0, 0, "o", "8", SelviroAchievements.FindAchievement("coralcollector"));
    Temp = new SelviroObjectiveItem("obj_antlercoral", objectives_matid.collect_antler, 0, 1, null, 0, 0, "antler", 0, 0, "o", "13");
    Temp = new SelviroObjectiveItem("obj_anemone", objectives_matid.collect_anenome, 0, 1, null, 0, 0, "anemone", 0, 0, "I", "0");
    Temp = new SelviroObjectiveItem("obj_gardeneel", objectives_matid.collect_gardeneel, 0, 1, null, 0, 0, "garden", 0, 0, "F", "6");
    
    Temp = new SelviroObjectiveItem("obj_turtle", ReefItems_matid.ri_greenseaturtle, 0, 1, null, 0, 0, "turtle", 0, 0, "F", "6");
    Temp = new SelviroObjectiveItem("obj_queen", ReefItems_matid.ri_triggerfish_queen, 0, 1, null, 0, 0, "queen", 0, 0, "F", "41");
    Temp = new SelviroObjectiveItem("obj_greyreef", ReefItems_matid.ri_greyreefshark, 0, 1, null, 0, 0, "shark", 0, 0, "F", "11");
    Temp = new SelviroObjectiveItem("obj_sting", ReefItems_matid.ri_stingray, 0, 1, null, 0, 0, "stingray", 0, 0, "F", "30");
    Temp = new SelviroObjectiveItem("obj_eagleray", ReefItems_matid.ri_spotted_eagleray, 0, 1, null, 0, 0, "eagle", 0, 0, "F", "29");
    Temp = new SelviroObjectiveItem("obj_fancoral", ReefItems_matid.ri_coral_fan, 0, 1, null, 0, 0, "fan", 0, 0, "o", "7");
    
    // Red crystal is the only crystal built, and it ends at the two zero arguments with no strings
    // or achievement.
    Temp = new SelviroObjectiveItem("obj_crystal1", objectives_matid.collect_crystal_red, 0, 1, null, 3, 2, "crystal", 0, 0);
    
    // The five tiki objectives share one icon and one achievement and differ only in title and
    // their two number arguments. The explicit cast throws InvalidCastException if Tiki holds some
    // other achievement type.
    Temp = new SelviroObjectiveItem("obj_tiki1", objectives_matid.collect_tiki, 0, 1, null, 3, 8, "tiki", 0, 0, string.Empty, string.Empty, (AchievementItemProgressive)SelviroAchievements.Instance.Tiki);
    Temp = new SelviroObjectiveItem("obj_tiki2", objectives_matid.collect_tiki, 0, 1, null, 4, 1, "tiki", 0, 0, string.Empty, string.Empty, (AchievementItemProgressive)SelviroAchievements.Instance.Tiki);
    Temp = new SelviroObjectiveItem("obj_tiki3", objectives_matid.collect_tiki, 0, 1, null, 4, 2, "tiki", 0, 0, string.Empty, string.Empty, (AchievementItemProgressive)SelviroAchievements.Instance.Tiki);
    Temp = new SelviroObjectiveItem("obj_tiki4", objectives_matid.collect_tiki, 0, 1, null, 4, 5, "tiki", 0, 0, string.Empty, string.Empty, (AchievementItemProgressive)SelviroAchievements.Instance.Tiki);
    Temp = new SelviroObjectiveItem("obj_tiki5", objectives_matid.collect_tiki, 0, 1, null, 4, 7, "tiki", 0, 0, string.Empty, string.Empty, (AchievementItemProgressive)SelviroAchievements.Instance.Tiki);
    
    // The treasure and flag items pass null where the other items give a short key string, so
    // IsObjectiveActive can match them by title only.
    Temp = new SelviroObjectiveItem("obj_treasure", ReefItems_matid.ri_treasurechest, 0, 1, null, 3, 6, null, 0, 0, null, null, (AchievementItemProgressive)SelviroAchievements.Instance.TreasureChest);
    // Titled obj_pirateflag, distinct from obj_flag above, so FindObjective treats the two as
    // separate objectives even though they share an icon.
    Temp = new SelviroObjectiveItem("obj_pirateflag", objectives_matid.collect_pirateflag, 0, 1, null, 3, 7, null, 0, 0, null, null, (AchievementItemProgressive)SelviroAchievements.Instance.FlyColors);
    
    
    // Star materials are applied after construction, so every set above must already exist.
    Collect10Stars_1.AuxillaryMaterial = seaStarMat1;
    Collect10Stars_2.AuxillaryMaterial = seaStarMat2;
    Collect10Stars_3.AuxillaryMaterial = seaStarMat3;
    Collect10Stars_4.AuxillaryMaterial = seaStarMat4;
    Collect10Stars_5.AuxillaryMaterial = seaStarMat5;
    Collect10Stars_6.AuxillaryMaterial = seaStarMat6;
    Collect10Stars_7.AuxillaryMaterial = seaStarMat7;
    Collect10Stars_8.AuxillaryMaterial = seaStarMat8;
    Collect10Stars_9.AuxillaryMaterial = seaStarMat9;
    
    // The ornate objective exists only on a premium build, or on a freemium build whose game is
    // premium; a freemium build with a non-premium game never creates it.
    if (ApplicationState.IsPremium || (ApplicationState.IsFreemium && GameDatabase.Instance.IsGamePremium))
    {
      Temp = new SelviroObjectiveItem("obj_ornate", ReefItems_matid.ri_ornatebutterfly, 0, 1, null, 0, 0, "ornate", 0, 0, "F", "6");
    }
    
    // Registered last, after every objective exists; the callback is an instance method, so it
    // stays bound to this component.
    MissionManager.Instance.RegisterAwardNotification(ShowObjectiveCompleteCallback);
    
  }
}
