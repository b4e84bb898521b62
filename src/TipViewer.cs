using UnityEngine;

public class TipViewer : MonoBehaviour {
    public GameObject imageIcon;
    public LocalizeText text;
	
	/// <summary>
	/// This runs one event step after Start so that the island and level in GameState are already
	/// set.
	/// </summary>
	void DelayStart () {
		if (text == null) {
            // Get from the same object as we're parented to.
            text = GetComponent<LocalizeText>();
        }

        if (text == null) {
            return;
        }

        // A tip keyed to the current island and level takes priority. The random pick only runs
        // when no such key exists.
        string tip = "tip" + GameState.Instance.CurrentIsland + "_" + GameState.Instance.CurrentLevel;
        if (!Localize.HasString(tip)) {
            // Show a tip.
            int numTips = Localize.GetIntValue("NumTips", null, 0);
            // Up to 20 random attempts are made. If none passes the filters, the last key tried is
            // used anyway, even if it is unfiltered or missing.
            for (int i = 0; i < 20; i++) {
                // Range with int bounds excludes the maximum, so "NumTips" 5 gives keys tip0 to
                // tip4. When "NumTips" is 0, every attempt gives tip0.
                tip = "tip" + UnityEngine.Random.Range(0, numTips);
                if (Localize.HasString(tip)) {
                    // Premium players skip tips marked as adverts.
                    if (GameDatabase.Instance.IsGamePremium && Localize.GetBoolValue(tip + "advert", null, false)) {
                        continue;
                    }

                    if (Localize.GetBoolValue(tip + "advanced", null, false)) {
                        // Advanced status is depreciated.
                        continue;
                    }

                    if (!Store.Instance.CanSupportFeature(Store.StoreCapabilities.IAP) && Localize.GetBoolValue(tip + "store", null, false)) {
                        // Devices that don't support store should avoid these tips.
                        continue;
                    }

                    if (!SocialNetworking.Instance.CanSupportFeature(SocialNetworking.Capabilities.InviteFriend) && Localize.GetBoolValue(tip + "socialinvite", null, false)) {
                        // Devices that don't support inviting friends should avoid these tips.
                        continue;
                    }

                    if (!SocialNetworking.Instance.CanSupportFeature(SocialNetworking.Capabilities.PostAchievement) && Localize.GetBoolValue(tip + "socialpost", null, false)) {
                        // Devices that don't support achievement posts (twitter) should avoid these tips.
                        continue;
                    }

                    // Found a representative tip to show.
                    break;
                }
            }
        }

        string iconStr = tip + "icon";

        text.SetTextID(tip);
        // The icon key is the tip key plus "icon". If no material is found, the first material
        // that exists in the fallback list is used.
        Material mat = MaterialManagement.Instance.FindMaterial(Localize.GetString(iconStr));
        if (mat != null) {
            imageIcon.renderer.sharedMaterial = mat;
        } else {
            // Temp icon offering.
            string[] iconSet = new string[] {
                "collect_starfish",
            };

            for (int i = 0; i < iconSet.Length; i++) {
                mat = MaterialManagement.Instance.FindMaterial(iconSet[i]);
                if (mat != null) {
                    imageIcon.renderer.sharedMaterial = mat;
                    break;
                }
            }
        }
	}
	
	void Start() {
		// The event is queued with a 0 argument instead of calling DelayStart immediately.
		GameState.Instance.AddEvent(0, DelayStart);
	}
}
