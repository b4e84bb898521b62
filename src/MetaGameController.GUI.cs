using UnityEngine;

// ----------------------------------------------------------------------------
// MetaGameController (HUD half)
//
// Refreshes the HUD slots (collected or empty image) and the counts shown
// beside them ("%Slot1Val%" ... texts under the controller).
// ----------------------------------------------------------------------------
public partial class MetaGameController
{
	private bool slotsReady = false;

	//.................................................
	private void UpdateGUI()
	{
		// The slots learn their metagame objects from the level database on the first refresh.
		if (!slotsReady)
		{
			slotsReady = true;
			SetupSlots();
		}

		foreach (MetaGameSlot slot in slots)
		{
			if (slot == null || slot.renderer == null || slot.metagameObject == null)
				continue;

			slot.renderer.sharedMaterial = slot.metagameObject.IsComplete ? slot.collected : slot.uncollected;
		}

		foreach (LocalizeText text in GetComponentsInChildren<LocalizeText>())
		{
			text.RebuildText();
		}
	}
}
