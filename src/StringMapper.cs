/// <summary>
/// Maps names through a table of strings, e.g. a store product ID to the platform's SKU
/// ("unlock" to "com.example.unlock"); a sale SKU is listed under "&lt;id&gt;_sale". Names are
/// looked up ignoring case.
/// </summary>
public class StringMapper
{
	Database table;

	public StringMapper(Database table)
	{
		this.table = table;
	}

	/// <summary>
	/// The mapped string, or the name itself when the table does not list it.
	/// </summary>
	public string MapString(string name)
	{
		return table.GetStringValue(name, name);
	}

	public bool HasString(string name)
	{
		return table.HasString(name);
	}
}
