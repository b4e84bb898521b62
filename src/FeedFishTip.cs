/*
 * Enables this tip once a ReefBuilder instance exists and reports its fish as named; without a
 * ReefBuilder it stays disabled. Constructor arguments go straight to TipManager.Tip.
 */
using UnityEngine;

public class FeedFishTip : TipManager.Tip
{
    public FeedFishTip(string PrefabName, string title, string description, int probability = 10, string Material = null, string productID = null)
    : base(PrefabName, title, description, probability, Material, productID)
    { 
    }

    //================================================================
    public override bool IsEnabled
    {
        get
        {
            if (ReefBuilder.Instance == null) return false;

            return ReefBuilder.Instance.AreFishNamed;
        }
    }
}
