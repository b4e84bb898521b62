/*
 * Sets the Animator on this object or its children to a random speed from 0.95 to 1.05.
 */
using System;
using UnityEngine;

public class RandomAnimationStart : MonoBehaviour 
{
	void Start () 
	{
		Animator animator = (Animator)GetComponentInChildren<Animator>();
		
		if ( animator )
		{
			animator.speed = UnityEngine.Random.Range(0.95f,1.05f);
		}
	}
}
