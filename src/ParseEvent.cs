/// <summary>
/// A pending cloud request and the callback GameSaverParse calls from Update once it is done:
/// either a single instance or a collection.
/// </summary>
public class ParseEvent
{
    public delegate void InstanceCallback(ParseInstance inst);
    public delegate void CollectionCallback(ParseInstanceCollection collection);

    public ParseInstance inst;
    public ParseInstanceCollection collection;
    public InstanceCallback callback;
    public CollectionCallback collectionCallback;
}
