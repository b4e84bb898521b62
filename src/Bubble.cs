/*
 * Spawns a bubble that scales up through a half-second timer and then drifts upward with a small
 * random sideways drift, destroying itself after a fixed lifetime. Start launches the Grow
 * coroutine, which sets the floating flag that FixedUpdate waits for before moving the bubble.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("SelviRo/In-Game/Abilities/Puffer/Single Bubble")]
public class Bubble : MonoBehaviour {
    public GameObject bubbleSprite;

    private Timers.Interval expandTimer;

    private int xDir;
    private int zDir;
    
    private float floatSpeed = 0.2f;

    private float destroyIn = 15f;
    public bool floating;


    void Start() {
        StartCoroutine("Grow");

        // The lifetime counts from Start, so the 0.5 second growth phase is part of the 15
        // seconds.
        Destroy(gameObject, destroyIn);
        // Integer Random.Range excludes its maximum, so each direction is one of -2, -1, 0 or 1.
        xDir = Random.Range(-2, 2);
        zDir = Random.Range(-2, 2);        
    }

    IEnumerator Grow(){
        expandTimer = new Timers.Interval(0.5f);
        expandTimer.StartTimer();

        while (!expandTimer.IsDone) {
            bubbleSprite.transform.localScale = new Vector3(expandTimer.T,expandTimer.T, expandTimer.T);
            // Yielding 0 waits one frame, so the scale follows the timer frame by frame.
            yield return 0;
        }
        floating = true;
    }

    void FixedUpdate(){
        if(floating){
            Vector3 currentPosition = transform.position;
            currentPosition.y += floatSpeed;
            // With xDir of -2, the bubble moves 0.04 units along x on each fixed step.
            currentPosition.x += xDir * 0.02f;
            currentPosition.z += zDir * 0.02f;
            transform.position = currentPosition;

        }
    }

    
}
