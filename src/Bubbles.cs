/*
 * Slows enemies inside a bubble trigger and may capture weak ones into a separate capture bubble.
 * StartTrapping must run first: it loads tuning values, creates the list of slowed enemies and
 * schedules RemoveTrigger. The trigger callbacks multiply and divide each enemy's speed by the
 * same factor. RemoveTrigger restores any enemies still listed before destroying the object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[AddComponentMenu("SelviRo/In-Game/Abilities/Puffer/Bubbles")]
public class Bubbles : MonoBehaviour {
    public GameObject captureBubbleObject;

    private GameObject bubble;

    private List<Enemy> enemiesAffected;
    
    public float slowSpeedMultiplier =0.6f;
    public int maximumHealthToCapture = 10; //10 is the default
    public float timeToCaptureCrabs = 4;
    public float chanceToCaptureCrab = 0.5f;

    // removes the collider
    private void RemoveTrigger() {
        // The restore loop runs only while a collider exists; without one, enemies are not
        // restored here.
        if (collider) {

            collider.enabled = false;
            for(int i=0;i<enemiesAffected.Count;i++){
                Enemy enemyScript = enemiesAffected[i];
                // Dividing undoes the slow from OnTriggerEnter: with 0.6, speed 1.0 became 0.6 and
                // returns to 1.0.
                enemyScript.currentSpeedPercent /= slowSpeedMultiplier;
            }
        }
        Destroy(gameObject);
    }

    void OnTriggerEnter(Collider col){
        float captureRandomNumber = UnityEngine.Random.Range(0f,1f);
        Enemy enemyScript = (Enemy)(col.gameObject.GetComponent(typeof(Enemy)));

        if (enemyScript ) {
            // Both tests must pass: with chance 0.5, a roll of 0.3 captures an enemy whose
            // baseHealth is at or under the threshold, and a roll of 0.7 only slows it.
            if(enemyScript.baseHealth <= maximumHealthToCapture && captureRandomNumber <= chanceToCaptureCrab ){
                bubble = (GameObject)Instantiate(captureBubbleObject, enemyScript.transform.position, Quaternion.identity);
                // Parenting the enemy to the capture bubble makes it move with that bubble.
                enemyScript.transform.parent = bubble.transform;
                enemyScript.RemoveFromPlay();
            }else{
                enemyScript.currentSpeedPercent *= slowSpeedMultiplier;
                enemiesAffected.Add(enemyScript);            
            }
        }
    }

    void OnTriggerExit(Collider col){
        Enemy enemyScript = (Enemy)(col.gameObject.GetComponent(typeof(Enemy)));

        // Remove returns false for enemies never slowed, such as captured ones, so only slowed
        // enemies get their speed divided back.
        if (enemyScript && enemiesAffected.Remove(enemyScript)) {
            enemyScript.currentSpeedPercent /= slowSpeedMultiplier;
        }
    }

    public void StartTrapping(GameObject bubbleObject){
        captureBubbleObject = bubbleObject;
        Database _towerDB = GameState.Instance.TowerDB.GetSubDB("puffer", false);
        slowSpeedMultiplier = _towerDB.GetFloatValue("bubbleslow", slowSpeedMultiplier);
        maximumHealthToCapture = _towerDB.GetIntValue("bubbleCrabGrabHealthThreshold", maximumHealthToCapture);
        timeToCaptureCrabs = _towerDB.GetFloatValue("bubbleslowduration", timeToCaptureCrabs);
        // The value from the bubbleslowduration key sets how long the trigger lasts before
        // RemoveTrigger runs.
        LevelState.Instance.AddEvent( timeToCaptureCrabs, RemoveTrigger );
        enemiesAffected = new List<Enemy>();
    }

}
