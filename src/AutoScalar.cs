/*
 * Scales this GameObject to a per-display-style multiple of a stored baseline scale, in play mode
 * and edit mode. Start captures the baseline once through SetBaseline and applies it. Update
 * reapplies the scale only when ScreenManager.GetDisplayStyle differs from lastStyle, which
 * SetScale records. Setting UniformScalar rescales at once.
 */
using UnityEngine;

[AddComponentMenu("User Interfaces/Auto Scale")]
[ExecuteInEditMode]
public class AutoScalar : MonoBehaviour
{
    /// <summary>
    /// A zero vector here means the baseline has not been captured yet; SetBaseline then copies the
    /// current localScale into it.
    /// </summary>
    public Vector3 baselineScale;
		
	// Scales to be applied to the scalable object in the game
	// aspect ratios
	public Vector3 landscapeHD = Vector3.one;
	public Vector3 landscapeSD = Vector3.one;
	public Vector3 portraitHD = Vector3.one;
	public Vector3 portraitSD = Vector3.one;
	public Vector3 landscape54 = Vector3.one;
	public Vector3 portrait54 = Vector3.one;
	public Vector3 landscape169 = Vector3.one;
	public Vector3 portrait169 = Vector3.one;
	public Vector3 landscape1610 = Vector3.one;
	public Vector3 portrait1610 = Vector3.one;
	
	/// <summary>
	/// An extra factor on every axis; change it through UniformScalar so that the scale is
	/// reapplied.
	/// </summary>
	private float uniformScalar = 1f;
	
	public ScreenManager.DisplayStyle lastStyle = ScreenManager.DisplayStyle.None;
	
	public void SetScale()
	{
		// Starting from baselineScale rather than localScale stops repeated calls from
		// compounding. Example: baseline (2,2,2), landscape169 (1,0.5,1) and uniformScalar 1.5
		// give (3,1.5,3).
		Vector3 scale = baselineScale;
		Vector3 finalManipulator = Vector3.one;
		
		// Landscape43 and Portrait43 read the HD fields, and Landscape32 and Portrait32 read the
		// SD fields; a style with no case keeps the factor at one.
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
		
		scale.x *= finalManipulator.x * uniformScalar;
		scale.y *= finalManipulator.y * uniformScalar;
		scale.z *= finalManipulator.z * uniformScalar;

        gameObject.transform.localScale = scale;
		
		lastStyle = ScreenManager.GetDisplayStyle;
	}

    public float UniformScalar {
        get { return uniformScalar; }
        set { uniformScalar = value; SetScale(); }
    }

    public void SetBaseline()
    {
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
		// Skips the work while the style is unchanged, so the scale is rewritten only when the
		// style changes.
		if( lastStyle == ScreenManager.GetDisplayStyle )
			return;
		
		SetScale();
	}
}
