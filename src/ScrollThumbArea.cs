/*
 * A SliderBar whose percent callback only passes through to the base.
 */
using UnityEngine;

public class ScrollThumbArea : SliderBar {
	void Start () {
		
	}
	
	public override void PercentUpdate (float update)
	{
		base.PercentUpdate (update);
	}
}
