using UnityEngine;

public class ArrowFadeOut : MonoBehaviour {
	public float alpha = 1.0f;
	public float timeToFade = 1.0f;
	
	public void ShowArrows()
	{
		alpha = 1.0f;	
	}
	
	

	// Use this for initialization
	void Start () {
		Utils.SetAlphaColor(gameObject, alpha, false);
		
		Vector3 systemEdgePos = transform.position;
		// Casting down from a fixed height of 100 gives hit heights as 100 minus distance, e.g. a
		// hit at distance 97 is height 3 and the arrow goes to 4.
		systemEdgePos.y = 100.0f;
		RaycastHit[] hitList = Physics.RaycastAll(systemEdgePos, Vector3.down);
		if(hitList != null)
		{
			// Starting at float.MinValue lets the highest surface hit win; if only tower bases are
			// hit the arrow ends up at that value.
			systemEdgePos.y = float.MinValue;
			foreach(RaycastHit hit in hitList)
			{
				// Skip over any tower bases
				TowerBuilder tb = hit.collider.gameObject.GetComponent<TowerBuilder>();
				if(tb != null)
					continue;
				
				float dist = 100.0f - hit.distance;
				systemEdgePos.y = Mathf.Max(systemEdgePos.y, dist + 1);
			}
			transform.position = systemEdgePos;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		// When the first wave is over, make the arrows start to fade
		if(EnemyController.Instance.currentWave > 1)
		{
			// With timeToFade 1 the arrows go from full to invisible in one second.
			alpha = Mathf.Clamp01(alpha - timeToFade * Time.deltaTime);
		}
		
		if(Input.GetKey(KeyCode.P))
		{
			alpha = 1.0f;	
		}
		
		// Hidden arrows skip the colour update, which is only needed while visible.
		renderer.enabled = (alpha > 0.0f);
		
		if(!renderer.enabled)
			return;
		
		// Update the alpha color
		Utils.SetAlphaColor(gameObject, alpha, false);
	}
}
