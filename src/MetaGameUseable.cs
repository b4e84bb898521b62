/*
 * Consumes collected items through an interactable object. Use asks MetaGameController.CanUse,
 * records the use, and plays the particle system and the "use" animation. After 0.4 seconds, via
 * GameState's event queue, it spawns five copies of EnemyController's shell prefab 1.5 units above
 * the object. Start makes sure a collider exists and, when the useable is already done, shows the
 * end of its "use" animation.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("SelviRo/MetaGame/Useable")]
public class MetaGameUseable : MonoBehaviour 
{
    public string useableName = string.Empty;
    public int myID = -1;
    public int useableID;
    private Database levelDB;

    public ParticleSystem system;

    //.................................................
    public void Use()
    {
        if (MetaGameController.Instance.CanUse(useableName))
        {
            MetaGameController.Instance.Use(useableName, DBName);
            if (system != null)
            {
                system.Play();
            }
            if (animation)
            {
                animation.Play("use");
            }
            GameState.Instance.AddEvent(0.4f, new System.Action(StartShells));
        }
    }

    //.................................................
    private void StartShells()
    {
        for (int i = 0; i < 5; ++i )
        {
            Instantiate(EnemyController.Instance.Shell, transform.position + new Vector3(0, 1.5f, 0), Quaternion.identity);
        }
    }

    //.................................................
    private IEnumerator ThrowShells()
    {
        const int numShells = 5;
        for (int i = 0; i < numShells; ++i)
        {
            // Trigger the attack
            if (EnemyController.Instance.Shell != null)
                Instantiate(EnemyController.Instance.Shell, transform.position + new Vector3(0, 1.0f, 10), Quaternion.identity);
            yield return new WaitForSeconds(0.5f);
        }
    }

    //.................................................
    private string DBName 
    {
        get
        {
            // Builds "<useableName>_<myID>", so "clam" with ID 3 gives "clam_3". An ID of -1 only
            // logs an error and still yields "clam_-1".
            if (myID == -1)
            {
                Debug.LogError(useableName + " has an id of -1. This should be set " +
                               "automatically by the inspector.");
            }

            string key = useableName + "_" + myID;
            return key;
        }
    }

    //.................................................
    private void Start()
    {
        if (collider == null)
        {
            gameObject.AddComponent(typeof(SphereCollider));
        }

        // MetaGameController must already exist here, since its Instance is read without a null
        // check.
        if (MetaGameController.Instance.IsUseableDone(useableName))
        {
            if (animation)
            {
                animation.Play("use");
                // Setting the clip time to its length shows the finished pose without replaying
                // the motion.
                animation["use"].time = animation["use"].length;
            }
        }
    }
}
