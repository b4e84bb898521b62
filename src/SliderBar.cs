/*
 * Turns a pointer position on a textured collider into a clamped 0 to 1 percentage, then pushes it
 * to the slider button, an optional progress bar, a linked scroll area and the player profile.
 * Subclasses react through PercentUpdate unless quiet is set; Start restores the saved value by
 * profileKey.
 */
using UnityEngine;

public class SliderBar : GuiObject 
{
	public float percentage;
	public Vector3 buttonMinRange, buttonMaxRange;
	public float buttonSize;
	public GameObject sliderButton;
	public ProgressBarMesh progressBar;
	public ScrollArea scrollArea;
	public bool horizontal = true;
	public bool quiet = false;
	public string profileKey = null;
	
	/// <summary>
	/// This function is overwritten by subclasses to create custom behaviors
	/// </summary>
	/// <param name="update">
	/// A <see cref="System.Single"/>
	/// </param>
	public virtual void PercentUpdate ( float update )
	{
	
	}
	
	public bool IsQuietUpdate 
	{
		get { return quiet; }
		set { quiet = value; }
	}
	
	public float Percentage
	{
		get 
		{ 
			return percentage;
		}
		
		set
		{
			percentage = Mathf.Clamp01(value);
			
			if ( sliderButton )
			{
				sliderButton.transform.localPosition = Vector3.Lerp(buttonMinRange, buttonMaxRange, percentage);
			}
			
			if ( ! string.IsNullOrEmpty(profileKey) && PlayerProfile.Instance != null )
			{
				PlayerProfile.Instance.SetProfilefloat(profileKey,percentage);
			}
			
			if ( progressBar )
			{
				progressBar.Progress = percentage;
			}
			
			// The scroll area is driven only while its content is scrollable and scrolling is
			// enabled.
			if ( scrollArea && scrollArea.IsScrollable )
			{
				scrollArea.T = percentage;
			}

			if ( ! quiet )
			{
				PercentUpdate( percentage );
			}
		}
	}
	
	public int GetPercentageIndex( float value, int max )
	{
		// Example: value 0.4 with max 3 snaps to 0.5, and 2 times 0.5 rounds to index 1.
		return Mathf.RoundToInt((max-1)*GetPercentageSnap(value, max));
	}
	
	public float IndexToPercentage( int index, int max )
	{
		return ((float)index/((float)max));
	}
	
	public float GetPercentageSnap( float value, int max )
	{
		float trackPercentage = 0.0f;
		// With one step or fewer there is nothing to choose between, so 1 is returned.
		if ( max <= 1 )
		{
			return 1.0f;
		}
		
		float threshold = 1.0f / (max-1);
		float minThreshold = float.MaxValue;
		float percent = 0.0f;
		
		for ( int i = 0; i < max; ++i )
		{
			float diff = Mathf.Abs ( value - percent );
			// Strict less-than keeps the lower step on a tie, e.g. 0.25 between 0 and 0.5 snaps to
			// 0.
			if ( diff < minThreshold )
			{
				minThreshold = diff;
				// We want to snap to percent
				
				trackPercentage = percent;
			}
			
			percent += threshold;
		}
		
		return Mathf.Clamp01(trackPercentage);
	}

	public override void OnInputMove(ref RaycastHit hit, bool pressed)
	{
		if ( pressed ) 
		{
			float value = 0.0f;
			if ( horizontal )
			{
				value = hit.textureCoord.x;
			}
			else
			{
				value = hit.textureCoord.y;
			}
			// Stretches the coordinate by buttonSize on each side before Percentage clamps it;
			// with buttonSize 0.1, coordinate 0.1 becomes 0.02 and 0.5 stays 0.5.
			value *= (1+2*buttonSize);
			value -= buttonSize;
			Percentage = value;
		}
		
		base.OnInputMove(ref hit, pressed);
	}
	
	public override void OnInputPress()
	{
		GuiManager.Instance.SetFocus(gameObject);
		base.OnInputPress();
	}
	
	public override void OnInputRelease(bool releasedOverObject)
	{
		GuiManager.Instance.SetFocus( null );
		base.OnInputRelease (releasedOverObject);
	}
	
	void Start()
	{
		if ( ! string.IsNullOrEmpty(profileKey) && PlayerProfile.Instance != null )
		{
			Percentage = PlayerProfile.Instance.GetProfilefloat(profileKey,percentage);
		}
	}
}
