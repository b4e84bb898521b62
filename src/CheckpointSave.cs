/*
 * NotifyCheckpointSave sets alpha to 1, which Update fades to zero over three seconds; Instance
 * returns whichever object last ran Start.
 */
using UnityEngine;

public class CheckpointSave : MonoBehaviour
{
	private static CheckpointSave s_chk;
	private float alpha;

	void Start()
	{
		s_chk = this;
	}
	
	void Update()
	{
		Utils.SetAlphaColor(gameObject, alpha, true);
		alpha = Mathf.Clamp01(alpha - Time.deltaTime / 3.0f);
	}
	
	public static CheckpointSave Instance {
		get {
			return s_chk;
		}
	}
	
	public void NotifyCheckpointSave()
	{
		alpha = 1;
	}
}
