using System;
using UnityEngine;

// \ingroup Nature
public class EelBop : GuiObject
{
    #region Public members

    /// <summary>
    /// The number of coins to emit.
    /// </summary>
    public int numCoins = 1;

    /// <summary>
    /// The audio clip to play when the eel is bopped.
    /// </summary>
    public AudioClip clip;

    /// <summary>
    /// The "coin" prefab to instantiate when the eel is bopped.
    /// </summary>
    public GameObject coinPrefab;

    /// <summary>
    /// The point to emit coins from.
    /// </summary>
    public GameObject emitPoint;

    /// <summary>
    /// The eel animator to play retract animations on.
    /// </summary>
    public Animator anim;
    #endregion

    #region Member variables

    /// <summary>
    /// Whether or not the eel has been bopped already.
    /// </summary>
    public bool bopped = false;

    /// <summary>
    /// The move-it action to move the eel back.
    /// </summary>
    private Timers.LerpVector moveIt = null;
    #endregion

    #region Animation

    /// <summary>
    /// End the retract animation.
    /// </summary>
    private void EndRetract()
    {
        anim.SetTrigger("Retract");
    }
    #endregion

    #region Event Handling

    /// <summary>
    /// Override the button's OnInputRelease event to play animation and retract the eel.
    /// </summary>
    /// <param name="releasedOverObject">true if the object was released over this button.</param>
    public override void OnInputRelease(bool releasedOverObject)
    {
        if (releasedOverObject && !bopped)
        {
            // Moves back 5 units along the eel's own back direction over 0.4 seconds.
            Vector3 dir = transform.TransformDirection(Vector3.back) * 5;
            moveIt = new Timers.LerpVector(transform.position, transform.position + dir, 0.4f);
            // Coins are credited at once, separate from the emitted coin objects.
            Wallet.Instance.PurchasedCoins += GameState.Instance.CoinDoubler(numCoins);
            bopped = true;
            moveIt.StartTimer();
            if (anim != null)
            {
                anim.SetTrigger("Retract");
                // Remaining time of the current state is length times one minus normalized time; a
                // 2 second clip at 0.25 leaves 1.5 seconds.
                float time_to_end = anim.GetCurrentAnimatorStateInfo(0).length - anim.GetCurrentAnimatorStateInfo(0).length * anim.GetCurrentAnimatorStateInfo(0).normalizedTime;
                GameState.Instance.AddEvent(time_to_end + 0.1f, EndRetract);
            }
            AudioSource.PlayClipAtPoint(this.clip, Vector3.zero);
            // Disabled so the eel can't be tapped again while it retracts.
            collider.enabled = false;
            for (int i = 0; i < numCoins; ++i)
            {
                GameObject go = (GameObject)GameObject.Instantiate(coinPrefab, emitPoint.transform.position, Quaternion.identity);
                CoinBounce cb = go.GetComponent<CoinBounce>();
                // Each coin gets its own random speed from 5 to 15 along the emit point's forward
                // direction.
                float fRandVelocity = UnityEngine.Random.Range(5f, 15f);
                if (cb)
                {
                    cb.startVelocity = Vector3.Scale(emitPoint.transform.forward.normalized, new Vector3(fRandVelocity, fRandVelocity, fRandVelocity));
                }
            }
            SelviroAchievements.Instance.EelBop.Count++;
            String island_level = LevelState.Instance.GetLevelID("eelbop");
            // Saved per island level so a bopped eel starts retracted on later loads.
            MetaGameController.Instance.IslandSaveDB.SetBoolValue(island_level, true);
        }
        
        base.OnInputRelease(releasedOverObject);
    }
    #endregion

    #region Start and Update

    /// <summary>
    /// Called when the eel is initialized.
    /// </summary>
    void Start()
    {
        // Check if we've already bopped this eel and if so, immediately retract it.
        String island_level = LevelState.Instance.GetLevelID("eelbop");
        if (anim == null)
        {
            anim = GetComponent<Animator>();
        }

        if (anim == null)
        {
            anim = GetComponentInChildren<Animator>();
        }

        // An eel already bopped is retracted, made untappable and left without Update, so it stays
        // in place.
        if (MetaGameController.Instance.IslandSaveDB.GetBoolValue(island_level, false))
        {
            // change to retracted 
            if (anim != null)
            {
                anim.SetTrigger("Retract");
            }
            collider.enabled = false;
            enabled = false;
        }
    }

    /// <summary>
    /// Called by the engine every frame.
    /// </summary>
    void Update()
    {
        if (!bopped)
            return;
        // Follows the lerp each frame and the eel is destroyed once the move ends.
        transform.position = moveIt.Position;
        if (moveIt.IsDone)
        {
            DestroyObject(gameObject);
        }
    }
    #endregion
}
