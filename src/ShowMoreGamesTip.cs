/*
 * Enables this tip exactly when MoreGameProvider.SupportMoreGames is true; the constructor
 * forwards every argument to TipManager.Tip unchanged.
 */
using UnityEngine;

public class ShowMoreGamesTip : TipManager.Tip
{
    public ShowMoreGamesTip(string PrefabName, string title, string description, int probability = 10, string Material = null, string productID = null)
    : base(PrefabName, title, description, probability, Material, productID)
    { 
    }

    //================================================================
    public override bool IsEnabled
    {
        get { return MoreGameProvider.SupportMoreGames; }
    }
}
