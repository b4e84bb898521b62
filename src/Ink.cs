/*
 * Slows enemies inside its trigger volume by multiplying their currentSpeedPercent on entry and
 * dividing it back on exit. Start reads the multiplier, plays any particle system and starts a
 * coroutine that waits for the particles to die. Finish then restores every enemy still listed and
 * destroys the object.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("SelviRo/In-Game/Abilities/Octopus/Ink")]
public class Ink : MonoBehaviour
{
	ArrayList enemiesAffected;
	/// <summary>
	/// Default slow factor, replaced in Start by the octopus "inkSlow" value; with 0.6, a speed
	/// percent of 1.0 becomes 0.6 inside the ink.
	/// </summary>
	float slowSpeedMultiplier = 0.6f;

	void OnTriggerEnter(Collider col)
	{
		Enemy e = col.gameObject.GetComponent(typeof(Enemy)) as Enemy;
		if(e)
		{
			e.currentSpeedPercent *= slowSpeedMultiplier;
            enemiesAffected.Add(e);
		}
	}

	void OnTriggerExit(Collider col)
	{
		Enemy e = col.gameObject.GetComponent(typeof(Enemy)) as Enemy;
		if(e)
		{
			e.currentSpeedPercent /= slowSpeedMultiplier;
            enemiesAffected.Remove(e);
		}
	}

	// Use this for initialization
	void Start () {
        Database octopus = GameState.Instance.TowerDB.GetSubDB("octopus");
        slowSpeedMultiplier = octopus.GetFloatValue("inkSlow", slowSpeedMultiplier);
		
		if(particleSystem)
		{
			particleSystem.Play();
		}
		
        enemiesAffected = new ArrayList();
		StartCoroutine("WaitForFinish");
	}
	
	IEnumerator WaitForFinish()
	{
		if(particleSystem)
		{
			while(particleSystem.IsAlive()) yield return 0;
		}
		Finish();
	}
	
	void Finish()
	{
        for (int i = 0; i < enemiesAffected.Count; i++)
        {
            Enemy e = (Enemy)enemiesAffected[i];
            e.currentSpeedPercent /= slowSpeedMultiplier;
        }
        Destroy(gameObject);
	}

}
