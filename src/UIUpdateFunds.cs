using UnityEngine;

public class UIUpdateFunds : MonoBehaviour {
    LocalizeText lText;

    void UpdateMesh() {
        // The cached coin total is stored as a float, so changes are detected by float inequality.
        lastFunds = Wallet.Instance.TotalCoins;
        lText.RebuildText();
    }

	// Use this for initialization
	void Start () {
        lText = GetComponent(typeof(LocalizeText)) as LocalizeText;
        UpdateMesh();
	}
	
	// Update is called once per frame
	void Update () {
        if (lText && Wallet.Instance.TotalCoins != lastFunds) {
            UpdateMesh();
        }
	}

    /// <summary>
    /// Starts at -1 so the first Update rebuilds even when the wallet holds 0 coins.
    /// </summary>
    float lastFunds = -1.0f;

}
