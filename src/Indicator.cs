/*
 * Swaps a Projector's material between a valid and an invalid one and records the last state set,
 * which IsValid exposes; Start finds the Projector and shows the invalid material.
 */
using UnityEngine;

[AddComponentMenu("SelviRo/In-Game/Misc/General Indicator")]
public class Indicator : MonoBehaviour {

	public Material valid;
	public Material invalid;

	private Projector projector;
	
	public bool IsValid { get { return isValid; } }
	
	private bool isValid;

	public void SetValid()
	{
		// Before Start has run, projector is still null, so only the flag changes.
		if(projector && valid) projector.material = valid;
		isValid = true;
	}

	public void SetInvalid()
	{	
		if(projector && invalid) projector.material = invalid;
		isValid = false;
	}

	void Start()
	{
		projector = GetComponent<Projector>();
		
		if(projector == null)
			Debug.LogError("There is no Projector attached to indicator " + this.gameObject.name);
		
		if(!valid)
			Debug.LogError("There is no \"Valid\" material attached to indicator " + this.gameObject.name);
		
		if(!invalid)
			Debug.LogError("There is no \"Invalid\" material attached to indicator " + this.gameObject.name);
		
		// This matches isValid, which defaults to false.
		if(projector && invalid)
			projector.material = invalid;
	}
}
