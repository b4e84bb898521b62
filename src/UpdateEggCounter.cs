/*
 * Keeps a localized egg counter in step with LevelState. Each frame it compares the remaining and
 * starting egg counts with cached copies, and rebuilds the text only when either one changed.
 */
using UnityEngine;

[AddComponentMenu("SelviRo/In-Game/Interface/Update Egg Counter")]
public class UpdateEggCounter : MonoBehaviour {
    private CCText ccText;
    private LocalizeText lText;
    private int currentEggs;
    private int maxEggs;

    void UpdateCounter() {
        if (currentEggs != LevelState.Instance.RemainingEggs || maxEggs != LevelState.Instance.StartingEggs) {
            currentEggs = LevelState.Instance.RemainingEggs;
            maxEggs = LevelState.Instance.StartingEggs;
            lText.RebuildText();
        }
    }

	// Use this for initialization
	void Start () {
        ccText = GetComponent(typeof(CCText)) as CCText;
        lText = GetComponent(typeof(LocalizeText)) as LocalizeText;

        UpdateCounter();
	}
	
	// Update is called once per frame
	void Update () {
        UpdateCounter();
	}
}
