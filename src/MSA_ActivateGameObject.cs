using UnityEngine;

/// <summary>
/// Activates or deactivates an object when the step begins.
/// </summary>
public class MSA_ActivateGameObject : MultiStateAnimation.AnimationState
{
    GameObject target;
    bool active;

    public MSA_ActivateGameObject(GameObject obj, bool activate)
    {
        target = obj;
        active = activate;
    }

    public override void BeginAnimation()
    {
        target.SetActive(active);
        base.BeginAnimation();
    }
}
