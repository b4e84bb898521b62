/*
 * Varies an Animator's playback speed. Every 7 to 15 seconds a new random target between minSpeed
 * and maxSpeed is picked, and the speed eases toward it.
 */
using UnityEngine;

public class VariableAnimationSpeed : MonoBehaviour
{
    public Animator anim;
    float lastTime;
    float nextTime;
    float currentSpeed;
    float targetSpeed;
    public float minSpeed = 0.5f;
    public float maxSpeed = 2.0f;
    public float alternateRate = 1.0f;
    public float alternateMin = 7.0f;
    public float alternateMax = 15.0f;

    // Use this for initialization
    void Start()
    {
        if (anim == null)
            anim = GetComponent<Animator>();

        lastTime = Time.timeSinceLevelLoad;
        alternateRate = Random.Range(alternateMin, alternateMax);
        nextTime = lastTime + alternateRate;

        targetSpeed = Random.Range(minSpeed, maxSpeed);

        // Starting at the target avoids an initial ramp up from zero.
        currentSpeed = targetSpeed;

    }

    // Update is called once per frame
    void Update()
    {

        if (Time.timeSinceLevelLoad > nextTime)
        {
            lastTime = Time.timeSinceLevelLoad;
            alternateRate = Random.Range(alternateMin, alternateMax);
            nextTime = lastTime + alternateRate;
            targetSpeed = Random.Range(minSpeed, maxSpeed);
        }

        // Using deltaTime as the lerp factor closes about 64 percent of the gap per second at 60
        // frames per second.
        currentSpeed = Mathf.Lerp(currentSpeed, targetSpeed, Time.deltaTime);
        anim.speed = currentSpeed;
    }
}
