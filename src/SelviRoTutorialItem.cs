/*
 * Holds the text, icon name and close permission for one tutorial entry, and keeps its completed
 * state in the tutorial database under the entry's name.
 */
using UnityEngine;

/// <summary>
/// Represents an item shown in the tutorial dialog.
/// </summary>
public class SelviRoTutorialItem : TutorialItem
{
  private string icon;
  private string description;
  private string name;
  private bool canDialogClose;

  public SelviRoTutorialItem(string name, string icon, string description, bool CanDialogClose)
  {
    this.icon = icon;
    this.name = name;
    this.description = description;
    canDialogClose = CanDialogClose;
  }

  public override bool IsCompleted
  {
    get
    {
      // An entry never written reads as not completed, and entries with the same name share one
      // flag.
      return GameDatabase.Instance.TutorialDB.GetBoolValue(name, false);
    }
    set
    {
      GameDatabase.Instance.TutorialDB.SetBoolValue(name, value);
    }
  }

  public bool CanDialogClose
  {
    get
    {
      return canDialogClose;
    }
  }

  public Material Icon
  {
    get
    {
      // The material is looked up by name on every read and is null when no MaterialManagement
      // exists.
      if (MaterialManagement.Instance == null)
      { return null; }

      return MaterialManagement.Instance.FindMaterial(icon);
    }
  }

  public string Description
  {
    get
    {
      return description;
    }
  }

  public string Name
  {
    get
    {
      return name;
    }
  }
}
