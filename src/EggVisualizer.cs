using UnityEngine;


/// <summary>
/// Draws the remaining eggs as sprites laid out in concentric rings, redrawn every frame.
/// </summary>
public class EggVisualizer : uigamescreen {
	
	public int[] numEggsInRing;
	public float[] distance;
	public float[] startAngle;
	public int numEggs = 30;
	public float eggSize = 1;
	public EggPatch[] patches = null;
	
	void DrawEggs() {
		int count = 0;
		
		// Don't count the eggs in portals
		// Use those to set the colors of the eggs
		int portalEggs = 0;
		foreach (EggPatch p in patches) {
			portalEggs += p.GetNumEggsInPatch;
		}
		
		// Eggs not held in portal patches; the last topEggs slots drawn are the yellow ones.
		int topEggs = numEggs - portalEggs;
		
		ClearSprites ();
		if (numEggsInRing != null) {
			for (int i = 0; i < numEggsInRing.Length; i++) {
				Vector3 pos = Vector3.zero;
				float angle = startAngle[i];
				// Eggs are spaced evenly around each ring, e.g. 6 eggs gives 60 degrees apart from
				// startAngle[i].
				float anglePerEgg = (Mathf.PI * 2) / numEggsInRing[i];
				for (int j = 0; j < numEggsInRing[i]; j++) {
					pos.x = distance[i] * Mathf.Cos (angle);
					pos.y = distance[i] * Mathf.Sin (angle);
					angle += anglePerEgg;
					if (count >= numEggs - topEggs) {
						DrawSpriteRotated(ID.TOP_RIGHT_EGG_YELLOW, pos, eggSize, 0);
					} else {
						DrawSpriteRotated(ID.TOP_RIGHT_EGG, pos, eggSize, 0);
					}
					count++;
					// Drawing stops once the remaining egg count is reached, so lost eggs simply
					// vanish from the end of the rings.
					if (count >= LevelState.Instance.RemainingEggs)
						return;
				}
			}
		}
	}
	
	void DelayStart() {
		// Run through a zero-delay level event so every EggPatch exists before counting; patches
		// is null until then, and Update skips drawing.
		patches = (EggPatch[])FindSceneObjectsOfType(typeof(EggPatch)); 
		
		numEggs = 0;
		foreach (EggPatch p in patches) {
			// Start is forced here so GetTotalStartingEggs is valid even if the patch has not
			// started yet.
			p.Start ();
			numEggs += p.GetTotalStartingEggs;
		}
		Setup (numEggs, false, false);
		DrawEggs ();
	}
	
	void Start() {
		LevelState.Instance.AddEvent(0.0f, DelayStart);
	}
	
	// Update is called once per frame
	void Update () {
		if (patches != null)
			DrawEggs ();
	}
}
