/*
 * A clickable treasure chest that opens once the key item is collected. A release over it, while
 * the TreasureChest achievement is unawarded, plays the open animation and advances the treasure
 * objective. It also schedules BeginCoinAnimation half a second later, which credits coins,
 * disables the collider and throws coin prefabs from emitPoint. DelayStart, queued from Start,
 * shows the chest already open and inactive when the achievement was awarded earlier.
 */
using UnityEngine;

public class UseOldKey : GuiObject
{
    public Material normalMaterial;
    public Material hoverMaterial;
    public GameObject chestObject;
    public GameObject chestObject2;
    public AudioClip awardClip;
    public Animator anim;

    public GameObject coinPrefab;
    public GameObject emitPoint;

    public int numCoins = 10;

    void EndOpenChest()
    {
        anim.SetBool("OpenChest", false);
    }

    void BeginCoinAnimation()
    {
        Debug.Log("Set OpenChest to False");
        anim.SetBool("OpenChest", false);


        Vector3 vel = transform.TransformDirection(Vector3.back) * 5.0f;

        // Double the number of coins if they have purchased.

        Wallet.Instance.PurchasedCoins += GameState.Instance.CoinDoubler(numCoins);

        // Turning the collider off stops further clicks from opening the chest again.
        collider.enabled = false;

        for (int i = 0; i < numCoins; ++i)
        {

            GameObject g = (GameObject)Instantiate
               (coinPrefab, emitPoint.transform.position, Quaternion.identity);

            CoinBounce bounce = g.GetComponent<CoinBounce>();

            float mag = Random.Range(5.0f, 15.0f);

            if (bounce)
            {
                // A local direction with no sideways part, rising and tilted fore or aft at
                // random, is turned into world space and pushed along the emit point's forward
                // axis.
                Vector3 newV = new Vector3(0, Random.Range(0.0f, 1.0f), Random.Range(-1.0f, 1.0f));

                newV = transform.TransformDirection(newV) + emitPoint.transform.forward;
                newV.Normalize();

                // Uniform scaling by a random 5 to 15 sets the launch speed; prefabs without
                // CoinBounce get no velocity.
                bounce.startVelocity = Vector3.Scale(newV, new Vector3(mag, mag, mag));
            }

        }

    }


    public override void OnInputRelease(bool releasedOverObject)
    {

        if (!releasedOverObject)
            return;


        if (!GameDatabase.Instance.IsMetagameItemCollected("key"))
            return;


        // Play animation (locked.)

        if (SelviroAchievements.Instance.TreasureChest.IsAwarded)
            return;

        GameState.Instance.AddEvent(0.5f, BeginCoinAnimation);
        anim.SetBool("OpenChest", true);




        SelviroObjectives.FindObjective("obj_treasure").ProgressCount += 1;



        AudioSource.PlayClipAtPoint(awardClip, CameraWorld.ActiveWorldCamera.transform.position);



        base.OnInputRelease(releasedOverObject);
    }

    public override void OnInputEnter(ref RaycastHit hit)
    {
        SetLidMaterial(hoverMaterial);
        chestObject2.renderer.material = hoverMaterial;
        base.OnInputEnter(ref hit);
    }

    public override void OnInputLeave()
    {
        SetLidMaterial(normalMaterial);
        chestObject2.renderer.material = normalMaterial;
        base.OnInputLeave();
    }

    void DelayStart()
    {
        // An already awarded chest is shown open, and both this component and the collider are
        // switched off so it cannot be used again. The materials below are reset either way.
        if (SelviroAchievements.Instance.TreasureChest.IsAwarded)
        {
            anim.SetBool("OpenChest", true);
            GameState.Instance.AddEvent(0.2f, EndOpenChest);

            enabled = false;
            collider.enabled = false;

        }

        SetLidMaterial(normalMaterial);
        chestObject.renderer.material = normalMaterial;
        chestObject2.renderer.material = normalMaterial;

    }

    /// <summary>
    /// renderer.materials hands out a copy of the array, so the changed array is assigned back.
    /// </summary>
    void SetLidMaterial(Material m)
    {
        Material[] materials = chestObject.renderer.materials;
        // Only slot 1 of the lid's materials is swapped, so the renderer needs at least two
        // materials.
        materials[1] = m;
        chestObject.renderer.materials = materials;
    }

    void Start()
    {

        if (GameDatabase.Instance.IsMetagameItemCollected("key"))
        {
            customToolTip = null;
            toolTip = null;
        }

        GameState.Instance.AddEvent(0.0f, DelayStart);
    }

}
