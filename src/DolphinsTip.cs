/*
 * Enables this tip only while the Dolphins achievement in SelviroAchievements has not been
 * awarded; the constructor passes every argument unchanged to TipManager.Tip.
 */
using UnityEngine;

public class DolphinsTip : TipManager.Tip
{
    public DolphinsTip(string PrefabName, string title, string description, int probability = 10, string Material = null, string productID = null)
    : base(PrefabName, title, description, probability, Material, productID)
    { 
    }

    //================================================================
    public override bool IsEnabled
    {
        get
        {
            return !SelviroAchievements.Instance.Dolphins.IsAwarded;
        }
    }
}
