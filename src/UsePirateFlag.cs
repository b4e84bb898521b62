/*
 * A clickable ghost flag. Once the pirate flag item is collected, a click raises the flag,
 * advances the pirate flag objective and switches to the pirate material. When the FlyColors
 * achievement is already awarded, DelayStart raises the flag at once and turns off the collider.
 */
using UnityEngine;

public class UsePirateFlag : GuiObject
{
    public Material PirateFlagMaterial;
    public Material GhostFlagMaterial;
    public Material HoverMaterial;
    public AudioClip awardClip;
    public GameObject flagObject;

    public override void OnInputRelease(bool releasedOverObject)
    {

        if (!releasedOverObject)
            return;


        if (!GameDatabase.Instance.IsMetagameItemCollected("pirateflag"))
            return;


        // Play animation (locked.)
        RaiseTheFlag rtf = flagObject.GetComponent<RaiseTheFlag>();
        // The raise animation is optional; a flag object without RaiseTheFlag still gets the
        // objective, the sound and the material.
        if (rtf != null)
            rtf.BeginRaise();

        SelviroObjectives.FindObjective("obj_pirateflag").ProgressCount += 1;
        AudioSource.PlayClipAtPoint(awardClip, CameraWorld.ActiveWorldCamera.transform.position);
        flagObject.renderer.material = PirateFlagMaterial;

        base.OnInputRelease(releasedOverObject);
    }

    public override void OnInputEnter(ref RaycastHit hit)
    {
        flagObject.renderer.material = HoverMaterial;
        base.OnInputEnter(ref hit);
    }

    public override void OnInputLeave()
    {
        // Leaving restores the ghost look only while FlyColors is unawarded, so an awarded flag
        // keeps whatever material it has.
        if (!SelviroAchievements.Instance.FlyColors.IsAwarded)
            flagObject.renderer.material = GhostFlagMaterial;

        base.OnInputLeave();
    }

    void DelayStart()
    {
        if (SelviroAchievements.Instance.FlyColors.IsAwarded)
        {
            RaiseTheFlag rtf = flagObject.GetComponent<RaiseTheFlag>();
            if (rtf != null)
                rtf.RaiseNow();

            flagObject.renderer.material = PirateFlagMaterial;
            collider.enabled = false;

        }
    }

    void Start()
    {

        if (GameDatabase.Instance.IsMetagameItemCollected("pirateflag"))
        {
            toolTip = null;
            customToolTip = null;
        }


        flagObject.renderer.material = GhostFlagMaterial;
        GameState.Instance.AddEvent(0.0f, DelayStart);
    }
}
