using UnityEngine;

/// <summary>
/// A class that represents an achievement in the game, with special cases to 
/// handle opening items in the database.
/// </summary>
public class SelviroAchievementItem : AchievementItemProgressive
{
  public string ItemDB;
  public string ItemNumber;
  public string imageURL;
  public string postName;

  /// <summary>
  /// All localization keys and the database key derive from name. For example, "EelBop" gives
  /// "achEelBop", "achEelBoptitle" and so on, while progress is stored under the bare name
  /// "EelBop".
  /// </summary>
  public SelviroAchievementItem(string name, int max, string itemUnlockDB = null, string itemUnlockNumber = null, string imageURL = null)
    : base("ach" + name,
            "ach" + name + "award",
            "ach" + name + "title",
            "ach" + name + "desc",
            "ach" + name + "lockedtitle",
            "ach" + name + "lockedDesc",
            max,
            new DatabaseInt(GameDatabase.Instance.AchivementDB, name, 0))
  {
    // Both unlock fields must be non-empty for AchievementAwarded to grant an item.
    ItemDB = itemUnlockDB;
    ItemNumber = itemUnlockNumber;
    this.imageURL = imageURL;
    postName = "ach" + name + "post";
  }
}

/// <summary>
/// A component that holds all achievements in the game achievement database, including their
/// icons and descriptions.
/// </summary>
public class SelviroAchievements : MonoBehaviour
{
  public static SelviroAchievements s_mgr;
  public static SelviroAchievements Instance
  {
    get
    {
      return s_mgr;
    }
  }

  #region Bronze Achievements
  public SelviroAchievementItem Crunch500;
  public SelviroAchievementItem Crunch1000;
  public SelviroAchievementItem Crunch5000;
  public SelviroAchievementItem Crunch10000;
  public SelviroAchievementItem Crunch25000;
  public SelviroAchievementItem Crunch50000;

  public SelviroAchievementItem EelBop;
  public SelviroAchievementItem FrogBop;
  public SelviroAchievementItem SeaStarCollector;

  public SelviroAchievementItem Island1;
  public SelviroAchievementItem Island2;
  public SelviroAchievementItem Island3;
  public SelviroAchievementItem Island4;

  public SelviroAchievementItem ConchQuest;
  public SelviroAchievementItem Gorgonian;
  public SelviroAchievementItem FishCollector;
  public SelviroAchievementItem ShipCollector;

  public SelviroAchievementItem Pirates;
  public SelviroAchievementItem FlyColors;
  public SelviroAchievementItem TreasureChest;

  public SelviroAchievementItem HatchThreeStripe;
  public SelviroAchievementItem HatchAzure;
  public SelviroAchievementItem HatchNeon;
  public SelviroAchievementItem HatchLongfin;
  public SelviroAchievementItem HatchFairy;
  public SelviroAchievementItem HatchBluefin;
  public SelviroAchievementItem HatchYellowFin;
  public SelviroAchievementItem HatchPowderBlue;
  public SelviroAchievementItem Name5Fish;
  public SelviroAchievementItem Feed5Fish;
  public SelviroAchievementItem CannonBlast;
  public SelviroAchievementItem Tiki;
  public SelviroAchievementItem Dolphins;

  #endregion

  #region API
  /// <summary>
  /// Returns an achievement item from the database, null if its not found or
  /// the manager hasn't been created yet.
  /// </summary>
  /// <param name="name"></param>
  /// <returns></returns>
  public static AchievementItemProgressive FindAchievement(string name)
  {
    if (AchievementManager.Instance == null)
    { return null; }

    return AchievementManager.Instance.FindAchievement(name) as AchievementItemProgressive;
  }

  /// <summary>
  /// Our achievement callback to notify us when the player receives an achievement.  We'll handle
  /// any special case stuff here.
  /// </summary>
  /// <param name="item"></param>
  private void AchievementAwarded(AchievementItem item)
  {
    // Awards are handled in and outside a level; only the medal screen award below needs a level.
    if (item != null)
    {
      // This cast assumes every awarded item is an SelviroAchievementItem; any other type leaves
      // selviroItem null and the next call throws.
      SelviroAchievementItem selviroItem = item as SelviroAchievementItem;
      NotificationManager.Instance.AddNotification(item.Title,
                                                    item.Description,
                                                    selviroItem.GetAchievementImage(AchievementItemProgressive.ImageType.Normal));

      //Add the award to the level state for the medal screen
      //to be displayed with other fancy rewards
      if (LevelState.Instance != null)
      { LevelState.Instance.AddAward(item as SelviroAchievementItem); }

      if (!string.IsNullOrEmpty(selviroItem.ItemDB) && !string.IsNullOrEmpty(selviroItem.ItemNumber))
      {
        GameDatabase.Instance.UnlockReefItem(selviroItem.ItemDB, selviroItem.ItemNumber);
        // The item is unlocked and one copy is added to the player's reef inventory.
        GameDatabase.Instance.AddReefItem(selviroItem.ItemDB, selviroItem.ItemNumber, 1);

        // Both GetSubDB calls pass false; the result is used below without a null check.
        Database db = ReefItemData.DB.GetSubDB(selviroItem.ItemDB, false).GetSubDB(selviroItem.ItemNumber, false);

        //SPECIAL CASE: Need to award two more ships when awarding the narrator....
        if (selviroItem.ItemDB.ToLower() == "f" && selviroItem.ItemNumber == "7")
        {
          GameDatabase.Instance.UnlockReefItem(selviroItem.ItemDB, "8");
          GameDatabase.Instance.UnlockReefItem(selviroItem.ItemDB, "9");
        }

        // The same key is used for both the notification title and body. A missing namekey falls
        // back to "undefined", which then usually fails this check.
        if (Localize.HasString(db.GetStringValue("namekey", "undefined") + "award"))
        {
          NotificationManager.Instance.AddNotification(db.GetStringValue("namekey", "undefined") + "award",
                                                       db.GetStringValue("namekey", "undefined") + "award",
                                                       MaterialManagement.Instance.FindMaterial(db.GetStringValue("materialName", "NONE")));
        }
      }
      // Saves once after all unlocks, without forcing, unlike the splash screen.
      GameDatabase.Instance.Save(false);
    }
  }

  private void AchievementUpdated(AchievementItem item)
  {
  }

  #endregion

  /// <summary>
  /// Returns the total number of hatched fish, useful for
  /// checking to see if that's complete.
  /// </summary>
  public int NumFishHatched
  {
    get
    {
      int count = 0;
      if (HatchAzure.IsAwarded)
      { count++; }
      if (HatchBluefin.IsAwarded)
      { count++; }
      if (HatchFairy.IsAwarded)
      { count++; }
      if (HatchLongfin.IsAwarded)
      { count++; }
      if (HatchNeon.IsAwarded)
      { count++; }
      if (HatchPowderBlue.IsAwarded)
      { count++; }
      if (HatchThreeStripe.IsAwarded)
      { count++; }

      return count;
    }
  }

  private void Start()
  {
    // The instance is set in Start, so SelviroAchievements.Instance is null for other scripts' Awake
    // calls.
    s_mgr = this;

    //Create each achievement we need, implicitly registers them
    //with the achevement manager and objective manager
    Crunch500 = new SelviroAchievementItem("Crunch500", 500, null, null, "https://www.studio.example/GamesPages/images/ach_crunch_500.png");
    Crunch1000 = new SelviroAchievementItem("Crunch1000", 1000, null, null, "https://www.studio.example/GamesPages/images/ach_crunch_1000.png");
    Crunch5000 = new SelviroAchievementItem("Crunch5000", 5000, null, null, "https://www.studio.example/GamesPages/images/ach_crunch_5000.png");
    Crunch10000 = new SelviroAchievementItem("Crunch10000", 10000, null, null, "https://www.studio.example/GamesPages/images/ach_crunch_10000.png");
    Crunch25000 = new SelviroAchievementItem("Crunch25000", 25000, null, null, "https://www.studio.example/GamesPages/images/ach_crunch_25000.png");
    Crunch50000 = new SelviroAchievementItem("Crunch50000", 50000, null, null, "https://www.studio.example/GamesPages/images/ach_crunch_50000.png");
    // EelBop unlocks F/7, which triggers the extra F/8 and F/9 unlocks in AchievementAwarded.
    EelBop = new SelviroAchievementItem("EelBop", 5, "F", "7", "https://www.studio.example/GamesPages/images/ach_Moray.png");
    FrogBop = new SelviroAchievementItem("FrogBop", 5, null, null, "https://www.studio.example/GamesPages/images/ach_angler_wartskin.png");
    SeaStarCollector = new SelviroAchievementItem("SeaStarCol", 30, null, null, "https://www.studio.example/GamesPages/images/ach_SeaStar1.png");
    Island1 = new SelviroAchievementItem("CoconutIsland", 8, "D", "3", "https://www.studio.example/GamesPages/images/ach_coconutIsland.png");
    Island2 = new SelviroAchievementItem("TurtleBeach", 8, "D", "4", "https://www.studio.example/GamesPages/images/ach_TurtleBeach.png");
    Island3 = new SelviroAchievementItem("Island3", 8, "D", "5", "https://www.studio.example/GamesPages/images/ach_pirate.png");
    Island4 = new SelviroAchievementItem("Island4", 8, "D", "6", "https://www.studio.example/GamesPages/images/ach_pirate.png");
    CannonBlast = new SelviroAchievementItem("cannonblast", 5, null, null, "https://www.studio.example/GamesPages/images/ach_pirate.png");
    Tiki = new SelviroAchievementItem("tiki", 5, "D", "11", "https://www.studio.example/GamesPages/images/ach_pirate.png");
    Dolphins = new SelviroAchievementItem("dolphins", 75, null, null, "https://www.studio.example/GamesPages/images/ach_pirate.png");
    ConchQuest = new SelviroAchievementItem("conchquest", 5, "I", "15", "https://www.studio.example/GamesPages/images/ach_conch.png");
    Gorgonian = new SelviroAchievementItem("coralcollector", 5, "O", "6", "https://www.studio.example/GamesPages/images/ach_colectCoral.png");
    FishCollector = new SelviroAchievementItem("fishcollector", 5, "F", "39", "https://www.studio.example/GamesPages/images/ach_collectFish.png");
    ShipCollector = new SelviroAchievementItem("shipcollector", 5, "F", "1", "https://www.studio.example/GamesPages/images/ach_shipCollector.png");
    Pirates = new SelviroAchievementItem("pirates", 5, "D", "7", "https://www.studio.example/GamesPages/images/ach_pirate.png");
    FlyColors = new SelviroAchievementItem("flycolors", 1, "F", "15", "https://www.studio.example/GamesPages/images/ach_flyColors.png");
    TreasureChest = new SelviroAchievementItem("treasure", 1, "D", "10", "https://www.studio.example/GamesPages/images/ach_treasureChest.png");
    HatchAzure = new SelviroAchievementItem("hatchazure", 1);
    HatchBluefin = new SelviroAchievementItem("hatchbluefin", 1);
    HatchFairy = new SelviroAchievementItem("hatchfairy", 1);
    HatchLongfin = new SelviroAchievementItem("hatchlongfin", 1);
    HatchNeon = new SelviroAchievementItem("hatchneon", 1);
    HatchPowderBlue = new SelviroAchievementItem("hatchpowderblue", 1);
    HatchThreeStripe = new SelviroAchievementItem("hatchthreestripe", 1);
    Name5Fish = new SelviroAchievementItem("name5", 5);
    Feed5Fish = new SelviroAchievementItem("feed5", 5);

    // Callbacks are registered after every item has been created.
    AchievementManager.Instance.RegisterCallbacks(new AchievementManager.AchievementCallback(AchievementAwarded),
                                                  new AchievementManager.AchievementCallback(AchievementUpdated));
  }
}
