/*
 * Dial control that sets its SpeedController from where the pointer presses on the dial's texture,
 * swapping the controller's material among normal, hover and pressed.
 */
using UnityEngine;

public class SpeedControl : GuiObject {
	
	public SpeedController controller;
	
	public Material NormalMaterial;
	public Material HoverMaterial;
	public Material PressedMaterial;
	
	
	public override void OnInputMove (ref RaycastHit hit, bool pressed)
	{
		if(!pressed)
		{
			controller.renderer.material = HoverMaterial;
			return;
		}
		
		controller.renderer.material = PressedMaterial;
		
		// Converts the hit's texture coordinate to an angle around the centre: straight left gives
		// 0, straight up 90 and straight right 180, so the value passed on is 0, 0.5 or 1. Points
		// below the centre give values outside 0..1; for example, straight down on the right half
		// gives 1.5.
		Vector2 coords = hit.textureCoord;
		coords -= new Vector2(0.5f, 0.5f);
		float angle = Vector2.Angle(coords, Vector2.up);
		float dot = Vector2.Dot(coords, Vector2.right);
		if(dot >= 0)
		{
			angle += 90;
		}
		else
		{
			angle = 90 - angle;
		}
		
		controller.SetSpeedControl(angle / 180);
		
		base.OnInputMove (ref hit, pressed);
	}
	
	public override void OnInputLeave ()
	{
		
		controller.gameObject.renderer.material = NormalMaterial;
		
		base.OnInputLeave ();
	}
	
	public override void OnInputEnter (ref RaycastHit hit)
	{
		controller.renderer.material = HoverMaterial;
		
		base.OnInputEnter (ref hit);
	}
}
