/// <summary>
/// Layer index constants: none, shell collisions on 11, UI on 12.
/// </summary>
public class Layers
{
	public const int None = 0;
	public const int ShellCollisionLayer = 11;
	public const int UI = 12;
}
