/// <summary>
/// A cloud request for several records watched by a ParseEvent; isDone is set when its results
/// have arrived.
/// </summary>
public class ParseInstanceCollection
{
    public bool isDone;
}
