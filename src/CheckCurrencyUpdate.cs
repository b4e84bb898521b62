/*
 * Polls the wallet's purchased coins each frame and, only when the integer value changes, rebuilds
 * the attached text and refreshes the main menu build buttons.
 */
using UnityEngine;

[RequireComponent(typeof(LocalizeText))]
public class CheckCurrencyUpdate : MonoBehaviour {
	/// <summary>
	/// Starts at 0, so a balance of 0 at startup triggers no rebuild.
	/// </summary>
	private int lastCoins = 0;
	LocalizeText localizeText;
	
	// Use this for initialization
	void Start () {
		localizeText = GetComponent<LocalizeText>();
	}
	
	// Update is called once per frame
	void Update () {
		if(lastCoins != (int)Wallet.Instance.PurchasedCoins)
		{
			localizeText.RebuildText();
			lastCoins = (int)Wallet.Instance.PurchasedCoins;
			
			if(MainMenuUI.Instance != null)
			    MainMenuUI.Instance.UpdateBuildButtons();
		}
	}
}
