using UnityEngine;
/// <summary>
/// Component that manages what happens when a user interacts with a level selection.
/// </summary>
[AddComponentMenu("SelviRo/Level Select/Select Level")]
public class SelectLevel
    : GuiObject
{
    /// <summary>
    /// Optional; every flag method below does nothing when it is unassigned.
    /// </summary>
    public RaiseTheFlag flag;
    /// <summary>
    /// The island this level is part of
    /// </summary>
    public int IslandNumber = 1;
    /// <summary>
    /// THe level on the island this is
    /// </summary>
    public int LevelNumber = 1;

    /// <summary>
    /// Starts the animated raise; RaiseNow skips the animation.
    /// </summary>
    public void RaiseTheFlag()
    {
        if (flag != null)
        {
            flag.BeginRaise();
        }
    }

    public void RaiseNow()
    {
        if (flag != null)
        {
            flag.RaiseNow();
        }
    }

    public void SetFlag(Material m)
    {
        if (flag != null) flag.renderer.sharedMaterial = m;
    }
}
