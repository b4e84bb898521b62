using UnityEngine;

/// <summary>
/// Marks a world object that the player can select by tapping or clicking it (InputHandler selects
/// it through LevelState.SelectObject).
/// </summary>
public class SelectableObject : MonoBehaviour
{
}
