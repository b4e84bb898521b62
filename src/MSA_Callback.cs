/// <summary>
/// Calls back with its data when the step begins.
/// </summary>
public class MSA_Callback : MultiStateAnimation.AnimationState
{
    EventCallback callback;
    object data;

    public MSA_Callback(EventCallback cb, object cbData)
    {
        callback = cb;
        data = cbData;
    }

    public override void BeginAnimation()
    {
        callback(data);
        base.BeginAnimation();
    }
}
