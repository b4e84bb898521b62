/*
 * Enables this tip only when an Advertising instance exists and reports HasVideoReady as
 * supported; otherwise it stays disabled. Arguments pass unchanged to TipManager.Tip.
 */
using UnityEngine;

public class VideoTip : TipManager.Tip
{
    public VideoTip(string PrefabName, string title, string description, int probability = 10, string Material = null, string productID = null)
    : base(PrefabName, title, description, probability, Material, productID)
    { 
    }

    //================================================================
    public override bool IsEnabled
    {
        get
        {
            if (Advertising.Instance == null) return false;

            return Advertising.Instance.CanSupportFeature(Advertising.Feature.HasVideoReady);
        }
    }
}
