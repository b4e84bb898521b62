/*
 * Scales this GameObject uniformly by a per-display-style factor applied to a stored baseline
 * scale, in play mode and edit mode. Start captures the baseline once and applies it. Update
 * reapplies the scale only when ScreenManager.GetDisplayStyle differs from the lastStyle recorded
 * by SetScale.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("User Interfaces/Uniform Scalar")]
public class UniformScalar : MonoBehaviour
{
    public Vector3 baselineScale;
		
	// Scales to be applied to the scalable object in the game
	// aspect ratios
	public float landscapeHD = 1f;
	public float landscapeSD = 1f;
	public float portraitHD = 1f;
	public float portraitSD = 1f;
	public float landscape54 = 1f;
	public float portrait54 = 1f;
	public float landscape169 = 1f;
	public float portrait169 = 1f;
	public float landscape1610 = 1f;
	public float portrait1610 = 1f;
	
	public ScreenManager.DisplayStyle lastStyle = ScreenManager.DisplayStyle.None;
	
	public void SetScale()
	{
		// Working from the baseline stops repeated calls from compounding. One factor for all axes
		// keeps the proportions, e.g. baseline (1,2,1) with portrait169 0.5 gives (0.5,1,0.5).
		Vector3 scale = baselineScale;
		float finalManipulator = 1f;
		
		// Landscape43 and Portrait43 read the HD fields, and Landscape32 and Portrait32 read the
		// SD fields; unmatched styles keep the factor at 1.
		switch( ScreenManager.GetDisplayStyle )
		{
		case ScreenManager.DisplayStyle.Landscape43:
			finalManipulator = landscapeHD;
			break;
		case ScreenManager.DisplayStyle.Portrait43:
			finalManipulator = portraitHD;
			break;
		case ScreenManager.DisplayStyle.Landscape32:
			finalManipulator = landscapeSD;
			break;
		case ScreenManager.DisplayStyle.Portrait32:
			finalManipulator = portraitSD;
			break;
		case ScreenManager.DisplayStyle.Landscape54:
			finalManipulator = landscape54;
			break;
		case ScreenManager.DisplayStyle.Portrait54:
			finalManipulator = portrait54;
			break;
		case ScreenManager.DisplayStyle.Landscape169:
			finalManipulator = landscape169;
			break;
		case ScreenManager.DisplayStyle.Portrait169:
			finalManipulator = portrait169;
			break;
		case ScreenManager.DisplayStyle.Landscape1610:
			finalManipulator = landscape1610;
			break;
		case ScreenManager.DisplayStyle.Portrait1610:
			finalManipulator = portrait1610;
			break;
		}

		scale.x *= finalManipulator;
		scale.y *= finalManipulator;
		scale.z *= finalManipulator;

        gameObject.transform.localScale = scale;
		
		lastStyle = ScreenManager.GetDisplayStyle;
	}

    public void SetBaseline()
    {
        // Zero means the baseline has not been captured yet, so the current scale becomes the
        // baseline only on the first call.
        if (baselineScale == Vector3.zero)
            baselineScale = this.transform.localScale;
        
        SetScale();
    }
	
    void Start()
    {
		// Ensure that the component has a baseline scale...
	    SetBaseline();
    }
	
	private void Update()
	{
		if( lastStyle == ScreenManager.GetDisplayStyle )
			return;
		
		SetScale();
	}
}
