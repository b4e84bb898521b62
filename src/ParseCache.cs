/// <summary>
/// Local copy of one cloud record's field for GameSaverParse: the data last read or written, the
/// id of the record it lives in (empty until known) and whether a save of it is in flight.
/// </summary>
public class ParseCache
{
    public string data;
    public string objectID;
    public bool locked;

    public ParseCache(string data, string objectID)
    {
        this.data = data;
        this.objectID = objectID;
    }
}
