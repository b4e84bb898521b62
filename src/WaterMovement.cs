/*
 * Bobs the object vertically between 0 and 2*range on real time; rate 0.5 gives a 4 second cycle.
 */
using UnityEngine;

public class WaterMovement : MonoBehaviour
{
    public float range = 0.2f;
    public float rate = 0.5f;

    void Update()
    {
        Vector3 position = gameObject.transform.position;
        position.y = (1.0f + Mathf.Cos((Mathf.PI) * Time.realtimeSinceStartup * rate)) * range;

        transform.position = position;
    }
}
