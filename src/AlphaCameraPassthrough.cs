/*
 * Fades this renderer's material alpha down to minimum while any fade-out request is open, and
 * back up to the alpha read in Start otherwise.
 */
using UnityEngine;

// \ingroup Rendering
public class AlphaCameraPassthrough : MonoBehaviour
{
	public float
		minimum = 0;
	
	private int
		rampDown = 0;
	private float
		max;

	public void SetRampDown( bool down )
	{
		// Requests are counted, so each true needs a matching false before the fade back in; the
		// count never drops below zero.
		rampDown += down ? 1 : -1;
		if( rampDown < 0 )
			rampDown = 0;
	}

    private void Start( )
    {
        // Both fades move alpha by 2 per second, so a full 0-to-1 change takes half a second.
        max = renderer.material.color.a;
    }

    private void Update( )
    {
		Color c = renderer.material.color;

		if( rampDown > 0 )
        {
            c.a = Mathf.Max(minimum, c.a - Time.deltaTime * 2.0f);
        }
		else
        {
            c.a = Mathf.Min(max, c.a + Time.deltaTime * 2.0f);
        }
		
		renderer.material.color = c;
	}
}
