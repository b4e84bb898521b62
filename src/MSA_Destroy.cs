using UnityEngine;

/// <summary>
/// Destroys an object when the step begins.
/// </summary>
public class MSA_Destroy : MultiStateAnimation.AnimationState
{
    GameObject target;

    public MSA_Destroy(GameObject obj)
    {
        target = obj;
    }

    public override void BeginAnimation()
    {
        Object.Destroy(target);
        base.BeginAnimation();
    }
}
