using UnityEngine;

/// <summary>
/// Moves an object from one position to another over the step, in world space or, when local is
/// set, in its parent's space.
/// </summary>
public class MSA_Move : MultiStateAnimation.AnimationState
{
    GameObject target;
    Vector3 from;
    Vector3 to;
    bool local;

    public MSA_Move(GameObject obj, Vector3 fromPosition, Vector3 toPosition, bool localPosition, float secs)
    {
        target = obj;
        from = fromPosition;
        to = toPosition;
        local = localPosition;
        Duration = secs;
    }

    public override void UpdateAnimation(float t)
    {
        if (local)
        {
            target.transform.localPosition = Vector3.Lerp(from, to, t);
        }
        else
        {
            target.transform.position = Vector3.Lerp(from, to, t);
        }
    }
}
