/*
 * A spinning projectile that homes on an enemy at a fixed speed and damages it once it is within
 * threshold distance. Launch loads damage from the octopus data and makes the body a kinematic
 * trigger. Damage clears target, which halts Update, and releases the body to physics with a push
 * along the last step direction plus upward.
 */
using UnityEngine;

[AddComponentMenu("SelviRo/In-Game/Abilities/Octopus/SeaStar")]
[RequireComponent(typeof(Collider))]
[RequireComponent(typeof(Rigidbody))]
public class SeaStar : MonoBehaviour
{
    Enemy target;
    Vector3 lastDir;

    float rotationSpeed = 500;
    float movementSpeed = 15;
    int damage = 20;
    float threshold = 1;

    public void Launch(Enemy target)
    {
        this.target = target;
        Database octo = GameState.Instance.TowerDB.GetSubDB("octopus");
        damage = octo.GetIntValue("seastarDamage", 20);
        collider.isTrigger = true;
        rigidbody.isKinematic = true;
    }

    void CheckDistance()
    {
        float distance = (transform.position - target.transform.position).magnitude;
        if (distance < threshold)
        {
            Damage();
        }
    }

    void Damage()
    {
        target.DealDamage(damage);
        target = null;
        collider.isTrigger = false;
        rigidbody.isKinematic = false;

        // lastDir holds one frame's displacement, so the push scales with frame time; at 60 fps it
        // is about 15/60 × 10 = 2.5 horizontally plus 5 upward.
        Vector3 targetForce = lastDir * 10f;
        targetForce.y += 5f;
        rigidbody.AddForce(targetForce, ForceMode.VelocityChange);
    }

    void Move()
    {
        lastDir = (target.transform.position - transform.position).normalized;
        lastDir *= movementSpeed;
        lastDir *= Time.deltaTime;
        transform.position += lastDir;
    }

    void Rotate()
    {
        transform.RotateAround(transform.position, Vector3.up, rotationSpeed * Time.deltaTime);
    }
    
    void Update ()
    {
        if(target == null)
        {
            return;
        }
        
        Move();
        Rotate();
        CheckDistance();
	}
}
