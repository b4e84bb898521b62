/*
 * Grows a spline mesh by advancing meshEnd by 1/20 per second, which takes about 19 seconds to
 * reach 0.95. After that, from the second wave on, it fades the path at timeToFade per second and
 * hides the renderer at zero alpha.
 */
using UnityEngine;

public class DrawFlightPath : MonoBehaviour {
	public BSplineObject bso;
	public float t;
	public float alpha = 1;
	public float timeToFade = 1;
	// Use this for initialization
	void Start () 
	{
		if(bso == null)
			bso = GetComponent<BSplineObject>();
	}
	
	void Update () 
	{
		if( t < 0.95f )
		{
			t = Mathf.Clamp01( t + Time.deltaTime / 20 );
			
			bso.meshEnd	= t;
			bso.rebuild	= true;
		}
		else
		{
			// enforce visibility
			if(Input.GetKey(KeyCode.P))
				alpha = 1;

            if (EnemyController.Instance.currentWave > 1)
            {
                alpha = Mathf.Clamp01(alpha - timeToFade * Time.deltaTime);
            }

            renderer.enabled = alpha > 0;

			if(!renderer.enabled)
				return;

			Utils.SetAlphaColor(gameObject, alpha, false);
		}
	}
}
