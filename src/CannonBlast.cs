using UnityEngine;

// \ingroup GUI
public class CannonBlast : GuiObject
{
    #region Public members

    /// <summary>
    /// The arrow sprite for aiming the blast direction.
    /// </summary>
    public GameObject blastParent;

    /// <summary>
    /// The blast effect object that gets instantiated.
    /// </summary>
    public GameObject blastEffect;

    /// <summary>
    /// The audio clip to play when blasting.
    /// </summary>
    public AudioClip cannonBlastClip;
    #endregion

    #region Event Handling

    /// <summary>
    /// Overide the button's OnInputRelease event.
    /// </summary>
    /// <param name="releasedOverObject">true if the object was released over this button.</param>
    public override void OnInputRelease(bool releasedOverObject)
    {
        // Only a release over the button fires; a drag off it just passes to the base handler.
        if (releasedOverObject)
        {
            if (blastParent != null && blastEffect != null)
            {
                Utils.InstantiateAsChild(blastEffect, Vector3.zero, blastParent, true);

            }
            if (cannonBlastClip != null)
            {
                // The clip plays at blastParent's position, so this line needs blastParent set
                // even when the effect isn't.
                AudioSource.PlayClipAtPoint(cannonBlastClip, blastParent.gameObject.transform.position, AudioManager.Instance.fxVolume);
            }
			// Counted per blast whether or not the effect or sound was assigned.
			SelviroAchievements.Instance.CannonBlast.Count++;
        }
        base.OnInputRelease(releasedOverObject);
    }
    #endregion
}
