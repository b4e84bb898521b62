/// <summary>
/// A single cloud request watched by a ParseEvent; isDone is set when its result has arrived.
/// </summary>
public class ParseInstance
{
    public bool isDone;
}
