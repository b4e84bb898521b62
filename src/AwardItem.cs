using UnityEngine;

/// <summary>
/// Represents a award the player needs to receive for doing a goal.  This is stored in a map and
/// used for getting descriptive info about the award.
/// </summary>
public class AwardItem : List.Element
{
  public Material image;
  public string title;
  public string description;
  public int coins;

  /// <summary>
  /// Coins default to 0. Objective rewards in this code always pass 0.
  /// </summary>
  public AwardItem(Material i, string t, string d, int c = 0)
  {
    image = i;
    title = t;
    description = d;
    coins = c;
  }
}
