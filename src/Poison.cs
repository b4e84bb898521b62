/*
 * Applies stacking damage over time to the Enemy on its parent transform. Each stack is an entry
 * in ticksRemaining that starts at 10. On every tick interval of game time, each stack deals
 * damagePerTick and loses one tick. The effect stops, letting its particles fade before
 * destruction, when all stacks run out or the enemy leaves the Moving state.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("SelviRo/In-Game/Abilities/Lionfish/Poison")]
public class Poison : MonoBehaviour
{
    public bool IsFinished { get { return stopped; } }

    float tickInterval = 1f;
    int damagePerTick = 1;
    
    List<int> ticksRemaining;
    float nextTick;
    Enemy enemy;
    bool stopped;

    public void AddPoison()
    {
        // Adds a fresh 10-tick stack without resetting existing ones, so two active stacks deal
        // twice damagePerTick on each tick.
        ticksRemaining.Add(10);
    }

	void Start () {
        Database lion = GameState.Instance.TowerDB.GetSubDB("lionfish");
        tickInterval = lion.GetFloatValue("poisoninterval", 1);
        damagePerTick = lion.GetIntValue("poisondamagepertick", 1);
        enemy = transform.parent.GetComponent<Enemy>();
        ticksRemaining = new List<int>();
        ticksRemaining.Add(10);
        nextTick = LevelState.Instance.GameTime + tickInterval;
        
        if (particleSystem)
        {
            particleSystem.Play();
        }
        else
        {
            Debug.LogError("There is no particle system attached to poison object!");
        }
	}
	
	void Update () {
        if (stopped)
        {
            return;
        }

        if(enemy.state != Enemy.enemyState.Moving)
        {
            particleSystem.Stop();
            Destroy(gameObject, particleSystem.startLifetime);
            stopped = true;
            return;
        }

        if (LevelState.Instance.GameTime > nextTick)
        {
            int count = ticksRemaining.Count;
            // The index only advances when a stack survives, because RemoveAt shifts the next
            // stack into slot i; stacks [1, 5] deal two hits and leave [4].
            for (int i = 0; i < count;)
            {
                enemy.DealDamage(damagePerTick);

                ticksRemaining[i]--;
                if (ticksRemaining[i] == 0)
                {
                    ticksRemaining.RemoveAt(i);
                    count--;
                }
                else
                {
                    i++;
                }
            }
            if (count == 0)
            {
                particleSystem.Stop();
                Destroy(gameObject, particleSystem.startLifetime);
                stopped = true;
            }

            nextTick = LevelState.Instance.GameTime + tickInterval;
        }
	}
}
