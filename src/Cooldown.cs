/*
 * Records one cooldown's length, plus its start and end in level game time.
 */
using UnityEngine;

public class Cooldown  {
	public float cooldown;
	public float startTime;
	public float endTime;
	
	public Cooldown(float cooldown) {
		this.cooldown = cooldown;
		startTime = LevelState.Instance.GameTime;
		endTime = startTime + cooldown;
	}
}
