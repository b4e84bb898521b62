/// <summary>
/// Per-device graphics settings.
/// </summary>
public static class DeviceSettings
{
	/// <summary>
	/// The device asks for the low-detail water and sky: only legacy hardware does.
	/// </summary>
	public static bool UseLowGraphics
	{
		get { return Utils.IsLegacyDevice; }
	}
}
