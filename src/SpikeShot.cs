/*
 * A spike fired from its parent object that sticks into whatever it hits and fades out over two
 * seconds. It then snaps back to the parent, hidden and disabled, until Launch fires it again.
 * Start performs one launch with the component disabled, so that flight ignores hits, and then
 * sets started so that later hits count.
 */
using UnityEngine;

public class SpikeShot : MonoBehaviour
{
    Timers.Interval returnHome;
    public Transform parent;

    Vector3 normalizedDir;
    bool started = false;

    public GameObject dustEffectPrefab;

    public void Launch(Vector3 direction, GameObject parent)
    {
        enabled = true;
        this.parent = parent.transform;
        normalizedDir = Vector3.Normalize(direction);
        // The spike begins 3 units out along the direction and flies at 30 units per second under
        // gravity.
        transform.position = parent.transform.position + normalizedDir * 3.0f;

        rigidbody.velocity = normalizedDir * 30.0f;
        rigidbody.useGravity = true;

        Utils.SetAlphaColor(gameObject, 1.0f);
    }

    void HandleCollision(GameObject obj, Vector3 impactPoint)
    {
        // Hits count only after Start has run and while the component is enabled; Launch enables
        // it and the return in Update disables it.
        if (!started || !enabled)
            return;
        // Don't hit spikes
        if (obj.GetComponent<SpikeShot>() != null)
            return;

        if (obj.GetComponent<TowerBuilder>() != null)
            return;


        rigidbody.useGravity = false;
        rigidbody.velocity = Vector3.zero;

        // Parenting to the struck object keeps the spike attached while that object moves during
        // the fade.
        transform.parent = obj.transform;
        returnHome.StartTimer();

        if (dustEffectPrefab != null)
            Instantiate(dustEffectPrefab, impactPoint, dustEffectPrefab.transform.rotation);
    }

    void OnTriggerEnter(Collider col)
    {
        HandleCollision(col.gameObject, transform.position);
    }

    void OnCollisionEnter(Collision col)
    {
        HandleCollision(col.gameObject, transform.position);
    }

    void Start()
    {
        returnHome = new Timers.Interval(2.0f);
        transform.localPosition = Vector3.zero;

        Utils.SetAlphaColor(gameObject, 0.0f);

        Vector3 dir = new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(0.0f, 1.0f), Random.Range(-1.0f, 1.0f));

        Launch(dir, transform.parent.gameObject);


        // Launch makes the spike opaque, so alpha is zeroed again here to keep the start-up launch
        // invisible.
        Utils.SetAlphaColor(gameObject, 0.0f);

        enabled = false;
        started = true;
    }

    void Update()
    {
        // Points the spike along its velocity each frame.
        transform.LookAt(transform.position +
            Vector3.Normalize(rigidbody.velocity) * 10, Vector3.up);


        if (!returnHome.IsTimerRunning)
            return;

        if (returnHome.IsDone)
        {
            transform.parent = parent;
            transform.localPosition = Vector3.zero;

            returnHome.StopTimer();

            Utils.SetAlphaColor(gameObject, 0.0f);
            enabled = false;

            return;
        }

        // Alpha falls from 1 to 0 as the timer fraction T rises.
        Utils.SetAlphaColor(gameObject, 1.0f - returnHome.T);
    }

    void OnDrawGizmosSelected()
    {
        /// DEBUG
        Gizmos.color = Color.yellow;
        if (parent != null)
        {
            Gizmos.DrawLine(parent.transform.position, transform.position);
            Gizmos.DrawSphere(parent.transform.position, 0.1f);
        }
        Gizmos.DrawSphere(transform.position, 0.1f);

        Gizmos.color = Color.white;
        Gizmos.DrawLine(transform.position, transform.position +
            rigidbody.velocity * 3.0f);
    }
}
