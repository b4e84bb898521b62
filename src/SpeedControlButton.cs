/*
 * Cycles the shared GameState game speed through three configured values on each press, and keeps
 * the button's three material slots showing the set that matches the current speed. DoButtonAction
 * moves the speed on. DoUpdateButtonState and InitializeButtonState both map the current speed
 * onto a material set and call MaterialChange before passing control to PushButton.
 */
using UnityEngine;

public class SpeedControlButton : PushButton
{	
	public Material Speed1xNormal;
	public Material Speed1xHover;
	public Material Speed1xPress;
	
	public Material Speed2xNormal;
	public Material Speed2xHover;
	public Material Speed2xPress;
	
	public Material Speed4xNormal;
	public Material Speed4xHover;
	public Material Speed4xPress;
	
	public float slowSpeed = 1.0f;
	public float normalSpeed = 2.0f;
	public float fastSpeed = 3.0f;

	/// <summary>
	/// With the defaults 1, 2 and 3, presses go 1 to 2 to 3 and back to 1. A speed set elsewhere
	/// that matches none of the three is left as it is. Mathf.Approximately keeps float rounding
	/// from breaking the match.
	/// </summary>
	public override void DoButtonAction()
	{
		if (Mathf.Approximately(slowSpeed, GameState.Instance.GameSpeed))
		{
			GameState.Instance.GameSpeed = normalSpeed;
		}
		else
		if (Mathf.Approximately(normalSpeed, GameState.Instance.GameSpeed))
		{
			GameState.Instance.GameSpeed = fastSpeed;
		}
		else
		if (Mathf.Approximately(fastSpeed, GameState.Instance.GameSpeed))
		{
			GameState.Instance.GameSpeed = slowSpeed;
		}
		
		base.DoButtonAction();
	}
	
	/// <summary>
	/// The three checks are separate ifs, not else-if, so if two speeds are nearly equal the later
	/// set wins. When none matches, the previous materials stay.
	/// </summary>
	public override void DoUpdateButtonState()
	{
		if(Mathf.Approximately(slowSpeed, GameState.Instance.GameSpeed))
		{
			NormalMaterial = Speed1xNormal;
			HoverMaterial = Speed1xHover;
			PressMaterial = Speed1xPress;
		}
		if (Mathf.Approximately(normalSpeed, GameState.Instance.GameSpeed))
		{
			NormalMaterial = Speed2xNormal;
			HoverMaterial = Speed2xHover;
			PressMaterial = Speed2xPress;
		}
		if (Mathf.Approximately(fastSpeed, GameState.Instance.GameSpeed))
		{
			NormalMaterial = Speed4xNormal;
			HoverMaterial = Speed4xHover;
			PressMaterial = Speed4xPress;
		}
		
		MaterialChange();
		base.DoUpdateButtonState();
	}
	
	public override void InitializeButtonState()
	{
		if (Mathf.Approximately(slowSpeed, GameState.Instance.GameSpeed))
		{
			NormalMaterial = Speed1xNormal;
			HoverMaterial = Speed1xHover;
			PressMaterial = Speed1xPress;
		}
		if (Mathf.Approximately(normalSpeed, GameState.Instance.GameSpeed))
		{
			NormalMaterial = Speed2xNormal;
			HoverMaterial = Speed2xHover;
			PressMaterial = Speed2xPress;
		}
		if (Mathf.Approximately(fastSpeed, GameState.Instance.GameSpeed))
		{
			NormalMaterial = Speed4xNormal;
			HoverMaterial = Speed4xHover;
			PressMaterial = Speed4xPress;
		}
		
		MaterialChange();
		base.InitializeButtonState();
	}
}
