/*
 * A cannon projectile that applies damage on trigger contact, after Launch records its target and
 * normalized aim direction. Hitting the target deals direct damage, ends further damage and turns
 * the body into a physics object knocked along the aim. Other enemies touched first take
 * collateral damage.
 */
using UnityEngine;

[AddComponentMenu("SelviRo/In-Game/Abilities/Puffer/Cannon")]
[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(Collider))]
public class PufferCannon : MonoBehaviour
{
    public void OnTriggerEnter(Collider col)
    {
        Enemy e = col.gameObject.GetComponent<Enemy>();
        if (e != null && doDamage)
        {
            if (e == targetEnemy)
            {
                //direct hit, do full damage and send flying
                e.DealDamage(GameState.Instance.TowerDB.GetSubDB("puffer").GetIntValue("cannondamagedirect", 10));
                // Clearing doDamage and the trigger flag turns later contacts into solid
                // collisions with no damage; direction.Value relies on Launch having run first.
                doDamage = false;
                collider.isTrigger = false;

                Vector3 targetForce = direction.Value * 10f;
                targetForce.y += 5f;
                rigidbody.isKinematic = false;
                rigidbody.useGravity = true;
                rigidbody.angularDrag = 1.2f;
                rigidbody.drag = 0.5f;
                rigidbody.AddForce(targetForce, ForceMode.VelocityChange);
            }
            else
            {
                //collateral damage
                e.DealDamage(GameState.Instance.TowerDB.GetSubDB("puffer").GetIntValue("cannonDamageCollateral", 5));
            }
        }
    }

    Vector3? direction;

    Enemy targetEnemy;
    float movementSpeed = 20;
    bool doDamage = true;

    public void Launch(Enemy target)
    {
        targetEnemy = target;
        direction = (target.transform.position - transform.position).normalized;
    }

    void Update ()
    {
	}
}
