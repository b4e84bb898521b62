/*
 * A thrown rock that homes on a target enemy, damages it on arrival, then falls away under physics
 * before sinking and being destroyed. Until Launch it pins itself to its spawn local position.
 * Afterward Update moves it each frame and checks whether it is within threshold of the last known
 * enemy position. If launched with no target, the trigger path instead damages the first enemy
 * whose collider it enters.
 */
using UnityEngine;

[AddComponentMenu("SelviRo/In-Game/Abilities/Longnose/Rock")]
[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(Collider))]
public class RockProjectile : MonoBehaviour
{
    public GameObject dustEffectPrefab;
    
    Enemy target;
    Vector3 lastDir;
    /// <summary>
    /// Kept between frames so the rock still flies to where the target last was if the target
    /// reference becomes null.
    /// </summary>
    Vector3 lastEnemyPos;
    bool damageDealt = false;
    bool started = false;
    Vector3 localPos;

    float rotationSpeed = 500;
    float movementSpeed = 35;
    int damage = 20;
    float threshold = 1;

    public void Launch(Enemy target, int damage)
    {
        this.target = target;
        this.damage = damage;

        collider.isTrigger = true;
        rigidbody.isKinematic = true;

        if (particleSystem)
        {
            particleSystem.Clear();
            particleSystem.Play();
        }

        if (target != null)
        {
            lastEnemyPos = target.transform.position;
        }
        started = true;
    }

    void CheckDistance()
    {
        float distance = (transform.position - lastEnemyPos).magnitude;
        if (distance < threshold && !damageDealt)
        {
            Damage(target);
        }
    }

    void OnTriggerEnter(Collider col)
    {
        // Trigger hits are ignored while homing, so a tracked rock only deals damage through the
        // distance check.
        if(target != null)
        {
            return;
        }
        
        Enemy enemy = col.GetComponent<Enemy>();
        if(enemy != null && damageDealt == false)
        {
            Damage(enemy);
        }
    }

    void Damage(Enemy en)
    {
        if (particleSystem)
        {
            particleSystem.Stop();
        }

        if (en != null)
        {
            en.DealDamage(damage);
        }

        // The dust effect needs target still set, so it plays for homing hits but not for trigger
        // hits, where target is already null.
        if(dustEffectPrefab != null && target != null)
        {
            Instantiate(dustEffectPrefab, target.transform.position, dustEffectPrefab.transform.rotation);
        }

        target = null;
        collider.isTrigger = false;
        rigidbody.isKinematic = false;
        rigidbody.useGravity = true;

        Vector3 targetForce = lastDir * 10f;
        targetForce.y += 5f;
        rigidbody.AddForce(targetForce, ForceMode.VelocityChange);

        StartCoroutine("Shrink");

        damageDealt = true;
    }

    void Move()
    {
        if(target != null)
        {
            lastEnemyPos = target.transform.position;
        }
        lastDir = (lastEnemyPos - transform.position).normalized;
        // Game speed scales movement but is capped at 1.5; at game speed 2 the rock moves 35 × 1.5
        // = 52.5 units per second.
        lastDir *= movementSpeed * Mathf.Min(GameState.Instance.GameSpeed, 1.5f);
        lastDir *= Time.deltaTime;
        transform.position += lastDir;
    }
    
    void Update ()
    {
        // Before launch the rock holds its spawn local position, so it stays put
        // on its holder.
        if(!started)
        {
            transform.localPosition = localPos;
            return;
        }

        if(damageDealt)
        {
            return;
        }

        Move();
        CheckDistance();
	}

    void Start()
    {
        rigidbody.useGravity = false;
        rigidbody.velocity = Vector3.zero;

        localPos = transform.localPosition;

        if(particleSystem != null)
        {
            particleSystem.Clear();
            particleSystem.Stop();
        }
    }

    System.Collections.IEnumerator Shrink()
    {
        // After 5 seconds the body stops simulating and sinks at 0.5 units per second for 5
        // seconds, about 2.5 units, before it is destroyed.
        yield return new WaitForSeconds(5f);
        rigidbody.isKinematic = true;
        rigidbody.useGravity = false;
        float endTime = Time.time + 5f;
        while(Time.time < endTime)
        {
            Vector3 newPos = transform.position;
            newPos.y -= Time.deltaTime * 0.5f;
            transform.position = newPos;
            yield return 0;
        }
        Destroy(gameObject);
    }
}
