/// <summary>
/// Layer numbers used by map navigation and the reef builder. They must match the layers set in
/// the project settings and stay clear of the fixed ones: 8 GUI, 10 scroll-area window,
/// 11 reef/shell ground (Layers.ShellCollisionLayer), 12 UI (Layers.UI).
/// </summary>
public static class Layer
{
	/// <summary>
	/// The island ground that cameras and fish are kept above.
	/// </summary>
	public const int Terrain = 9;

	/// <summary>
	/// Reef items being built, the only layer the 2D reef-builder camera draws.
	/// </summary>
	public const int ReefBuilder0 = 13;
}
