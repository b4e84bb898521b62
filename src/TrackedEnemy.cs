/*
 * Wraps an Enemy as a list element, lowercasing its object name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TrackedEnemy : List.Element
{
	public Enemy enemy;
	
	public TrackedEnemy(Enemy enemy)
	{
		this.enemy=enemy;
		enemy.name = enemy.name.ToLower();
       
	}
	
}
