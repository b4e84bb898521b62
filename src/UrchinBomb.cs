/*
 * A bomb that flies in a straight line to a fixed position and deals area damage there. Awake
 * reads damage and blast radius from the longnose data and makes any rigidbody kinematic without
 * gravity. Update does nothing until Launch supplies the destination. Within threshold of it,
 * Damage spawns the explosion effect, damages enemies within bombRange through EnemyController and
 * destroys the bomb.
 */
using UnityEngine;

[AddComponentMenu("SelviRo/In-Game/Abilities/Octopus/UrchinBomb")]
public class UrchinBomb : MonoBehaviour
{
    public ParticleSystem explosionSystem;

    float bombRange;
    float throwRange;
    int damage;

    Vector3 lastDir;
    Vector3 targetPosition;

    bool damageDealt = false;
    bool launched = false;
    float movementSpeed = 15;
    float threshold = 1;


    public void Launch(Vector3 targetPosition)
    {
        this.targetPosition = targetPosition;
        collider.isTrigger = true;
        launched = true;
    }

    void CheckDistance()
    {
        float distance = (transform.position - targetPosition).magnitude;
        if (distance < threshold && !damageDealt)
        {
            Damage();
        }
    }

    void Damage()
    {
        if (explosionSystem != null)
        {
            Instantiate(explosionSystem, transform.position, Quaternion.identity);
        }
        EnemyController.Instance.DealDamageToEnemiesInRange(transform.position, bombRange, damage);
        Destroy(gameObject);
        damageDealt = true;
    }

    void Move()
    {
        lastDir = (targetPosition - transform.position).normalized;
        // Speed is fixed at 15 units per second regardless of game speed, so a target 7.5 units
        // away is reached in about half a second.
        lastDir *= movementSpeed;
        lastDir *= Time.deltaTime;
        transform.position += lastDir;
    }

    void Update()
    {
        if (damageDealt || !launched)
        {
            return;
        }

        Move();
        CheckDistance();
    }

    void Awake()
    {
        Database long_ = GameState.Instance.TowerDB.GetSubDB("longnose");
        damage = long_.GetIntValue("urchinbombdamage", 10);
        throwRange = long_.GetFloatValue("urchinthrowrange", 7);
        bombRange = long_.GetFloatValue("urchinbombrange", 3);

        launched = false;
        if (rigidbody)
        {
            rigidbody.useGravity = false;
            rigidbody.isKinematic = true;
        }
    }
}
