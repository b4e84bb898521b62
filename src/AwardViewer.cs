/*
 * Fills an award panel with a material, a localized title and description, and a coin amount. When
 * the award has zero or fewer coins, the coin icon and counter are destroyed instead.
 */
using UnityEngine;

public class AwardViewer : MonoBehaviour {

	public GameObject image;
	public LocalizeText title;
	public LocalizeText description;
	public GameObject coinImage;
	public CCText coinCount;
	
	// Use this for initialization
	public void SetupViewer(Material m, string titleID, string descID, int Coins = 0) 
	{
		image.renderer.sharedMaterial = m;
		
		title.SetTextID(titleID);
		description.SetTextID(descID);

		if(Coins>0)
		{
			coinCount.Text = Localize.FormatInt(Coins);
		}
		else
		{
			DestroyObject(coinImage);
			DestroyObject(coinCount);
		}
	}
}
