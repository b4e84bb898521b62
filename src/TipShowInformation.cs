/*
 * Fills a title, description and image from TipManager's current tip at start, looking up the
 * material by the tip's material name.
 */
using UnityEngine;

public class TipShowInformation : MonoBehaviour {
    public LocalizeText title;
    public LocalizeText description;
    public GameObject image;

	// Use this for initialization
	void Start () {
        TipManager.Tip curTip = TipManager.Instance.CurrentTip;
        image.renderer.material = MaterialManagement.Instance.FindMaterial(curTip.Material);
        title.SetTextID(curTip.Title);
        description.SetTextID(curTip.Description);
	}
}
