/*
 * Enables this tip only while the Dolphins achievement has not been awarded, the same test
 * DolphinsTip uses; constructor arguments pass unchanged to TipManager.Tip.
 */
using UnityEngine;

public class SubTip : TipManager.Tip
{
    public SubTip(string PrefabName, string title, string description, int probability = 10, string Material = null, string productID = null)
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
