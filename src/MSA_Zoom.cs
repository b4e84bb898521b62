using UnityEngine;

/// <summary>
/// Scales an object from one local scale to another over the step.
/// </summary>
public class MSA_Zoom : MultiStateAnimation.AnimationState
{
    GameObject target;
    Vector3 from;
    Vector3 to;

    public MSA_Zoom(GameObject obj, Vector3 fromScale, Vector3 toScale, float secs)
    {
        target = obj;
        from = fromScale;
        to = toScale;
        Duration = secs;
    }

    public override void UpdateAnimation(float t)
    {
        target.transform.localScale = Vector3.Lerp(from, to, t);
    }
}
