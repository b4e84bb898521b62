/// <summary>
/// Layer numbers used by map navigation and the reef builder. They must match the layers set in
/// the project settings: 8 GUI, 9 AllowTraps, 10 scroll-area window, 11 ground, 12 UI are fixed
/// (see Layers).
/// </summary>
public static class Layer
{
	/// <summary>
	/// The sea floor that enemies walk on, shells land on and cameras stay above: the ground layer
	/// (Layers.ShellCollisionLayer).
	/// </summary>
	public const int Terrain = 11;

	/// <summary>
	/// Reef items being built: the UI layer (Layers.UI), so that GuiManager's hit test picks a placed item through
	/// its aux camera (the reef camera); in the 3D view the only layer the 2D reef-builder camera draws.
	/// </summary>
	public const int ReefBuilder0 = 12;
}
