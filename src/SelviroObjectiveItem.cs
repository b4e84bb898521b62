using System;
using UnityEngine;

/// <summary>
/// A manager class for objectives in the game, which are the cornerstone to progression
/// and rewards.
/// </summary>
public class SelviroObjectiveItem : MissionItem
{
  private string metagamekey = string.Empty;
  private string unlockMaterial = string.Empty;
  private string unlockMaterialName = string.Empty;
  private string unlockReefID = string.Empty;
  private string unlockReefDB = string.Empty;
  private int requiredIsland = 0;
  private int requiredLevel = 0;
  private int purchasedCurrency = 0;
  private int shells = 0;
  private Material auxMaterial = null;

  public SelviroObjectiveItem(string title, Material m, int count, int max, SelviroObjectiveItem dependency, int reqIsland = 0, int reqLevel = 0,
      string metagame = null, int purchasedCurrency = 0, int shells = 0, string unlockMaterial = "", string unlockReefDB = "", string unlockReefID = "", AchievementItemProgressive achItem = null)
    : base(GameDatabase.Instance.ObjectivesDB, title, m, count, max, MissionItem.DifficultyType.Beginner, dependency, achItem)
  {
    // Registers with the mission manager before the fields below are set, so the item is listed
    // while its requirements are still zero.
    MissionManager.Instance.AddMission(this);
    requiredLevel = reqLevel;
    requiredIsland = reqIsland;
    metagamekey = metagame;
    this.shells = shells;
    this.unlockMaterial = unlockMaterial;
    // In this overload the award name equals the full material string, unlike the string overload,
    // which strips any path prefix.
    this.unlockMaterialName = unlockMaterial;
    this.unlockReefDB = unlockReefDB;
    this.unlockReefID = unlockReefID;
    this.purchasedCurrency = purchasedCurrency;

    // A missing title is only logged; the objective is still created.
    if (!Localize.HasString(title, null))
    {
      Debug.LogError("Unable to locate objective title string " + title);
    }
  }

  public SelviroObjectiveItem(string title, String material, int count, int max, SelviroObjectiveItem dependency = null, int reqIsland = 0, int reqLevel = 0,
      string metagame = null, int purchasedCurrency = 0, int shells = 0, string unlockReefDB = "", string unlockReefID = "", AchievementItemProgressive achItem = null)
    : base(GameDatabase.Instance.ObjectivesDB, title, material, count, max, MissionItem.DifficultyType.Beginner, dependency, achItem)
  {
    if (!string.IsNullOrEmpty(material))
    {
      if (material.Contains("/"))
      {
        // For example, "Icons/Reef/Crab" gives the award name "Crab", while FindMaterial still
        // receives the full path.
        this.unlockMaterialName = material.Substring(material.LastIndexOf('/') + 1);
      }
      else
      {
        this.unlockMaterialName = material;
      }
    }
    else
    {
      this.unlockMaterialName = material;
    }
    MissionManager.Instance.AddMission(this);
    requiredLevel = reqLevel;
    requiredIsland = reqIsland;
    metagamekey = metagame;
    this.shells = shells;
    this.unlockMaterial = material;
    this.unlockReefDB = unlockReefDB;
    this.unlockReefID = unlockReefID;
    this.purchasedCurrency = purchasedCurrency;

    if (!Localize.HasString(title, null))
    {
      Debug.LogError("Unable to locate objective title string " + title);
    }
  }

  public bool IsRequiredLevel
  {
    get
    {
      // Didn't have an associated level, so no need to check anything else
      if (requiredIsland == 0 || requiredLevel == 0)
      { return false; }
      else if (GameState.Instance.CurrentLevel != requiredLevel)
      { return false; }
      else if (GameState.Instance.CurrentIsland != requiredIsland)
      { return false; }
      else
      { return true; }
    }
  }

  /// <summary>
  /// Returns the meta game key we have - used by objective items to determine if an object
  /// of metagameitem that matches the key is in the scene; otherwise they'll be unable to activate.
  /// </summary>
  public string MetagameKey
  {
    get
    {
      if (string.IsNullOrEmpty(metagamekey))
      { return null; }

      return metagamekey.ToLower();
    }
  }

  /// <summary>
  /// Returns the material that's an auxillary material, for use with the dive log to
  /// quickly know what type of image to draw.  Not loaded by the objectives database.
  /// </summary>
  public Material AuxillaryMaterial
  {
    get
    {
      return auxMaterial;
    }
    set
    {
      auxMaterial = value;
    }
  }

  /// <summary>
  /// Returns true if it's okay to activate the objective item.
  /// In this case, a reef level and metagame key can be used
  /// to determine if the objective should be displayed - if they're set,
  /// then the mission item won't accumulate in updates until those match.
  /// </summary>
  public override bool IsOkToActivate
  {
    get
    {
      //Level needs to match our objective requirements
      if (GameState.Instance.CurrentLevel != requiredLevel &&
          requiredLevel != 0)
      { return false; }

      if (GameState.Instance.CurrentIsland != requiredIsland &&
          requiredIsland != 0)
      { return false; }

      if (!string.IsNullOrEmpty(metagamekey))
      {
        //Metagame objectives only activate for items we have in the scene
        MetaGameCollectible[] list = UnityEngine.Object.FindObjectsOfType(typeof(MetaGameCollectible)) as MetaGameCollectible[];
        if (list == null)
        { return false; }

        bool found = false;
        foreach (MetaGameCollectible item in list)
        {
          // This is a lowercase substring match against the lowercased key.
          if (item.CollectableName.ToLower().Contains(MetagameKey))
          {
            found = true;
            break;
          }
        }

        if (!found)
        { return false; }
      }

      return base.IsOkToActivate;
    }
    set
    {
      base.IsOkToActivate = value;
    }
  }

  public override bool IsCompleted
  {
    get
    {
      return base.IsCompleted;
    }
    set
    {
      //We achieved this objective!
      if (!base.IsCompleted && value == true)
      {
        // Purchased currency passes through CoinDoubler, while shells are added unchanged.
        Wallet.Instance.PurchasedCoins += GameState.Instance.CoinDoubler(purchasedCurrency);
        Wallet.Instance.InGameCoins += shells;

        if (!string.IsNullOrEmpty(unlockReefDB) &&
            !string.IsNullOrEmpty(unlockReefID))
        {
          // With a reef unlock but no material, no award is shown.
          if (!string.IsNullOrEmpty(unlockMaterial))
          {
            Material m =
                MaterialManagement.Instance.FindMaterial(unlockMaterial);

            // If the material is not found, the objective's own image is used.
            if (m == null)
            { m = Image; }

            LevelState.Instance.AddAward(new AwardItem(m, unlockMaterialName + "title", unlockMaterialName + "desc", 0));
          }

          GameDatabase.Instance.UnlockReefItem(unlockReefDB, unlockReefID);
          GameDatabase.Instance.AddReefItem(unlockReefDB, unlockReefID, 1);
        }
        else if (!string.IsNullOrEmpty(unlockMaterial))
        {
          Material m =
              MaterialManagement.Instance.FindMaterial(unlockMaterial);

          if (m == null)
          { m = Image; }

          //Unlock special cases aren't natively supported by the reef item data
          //with a canned string, so we'll do our own translation: Look to see if the
          //title string for the adding item has a "_title" string
          string text = Title;
          // A "_title" variant of the title key is used when it exists; the description key is
          // always Title + "_complete".
          if (Localize.HasString(text + "_title"))
          {
            text += "_title";
          }

          LevelState.Instance.AddAward(new AwardItem(m, text, Title + "_complete", 0));
        }
      }
      // The base value is set last so the reward check above sees the previous state.
      base.IsCompleted = value;
    }
  }
}
