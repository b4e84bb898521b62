/*
 * Shows a floating panel above one chosen enemy with its health bar and up to three egg markers.
 * SetEnemy picks the enemy and activates the panel. Update clears the enemy when it dies, ten
 * seconds pass or the right mouse button is held, then deactivates the object, which also stops
 * Update until SetEnemy is given an enemy again.
 */
using UnityEngine;

/// <summary>
/// Represents the equivalent of a zoom lense to create bigger and better views
/// of the game world from within the custom GUI system.
/// </summary>
public class EnemyViewer : GuiObject
{
  /// <summary>
  /// Static access to this singleton.
  /// </summary>
  static private EnemyViewer s_viewer;

  /// <summary>
  /// Null until this component's Start has run.
  /// </summary>
  static public EnemyViewer Instance
  {
    get
  {
      return s_viewer;
  }
  }

  public Enemy enemy;
  public Texture2D OneEgg;
  public Texture2D TwoEggs;
  public Texture2D ThreeEggs;
  public LocalizeText description;
  public GameObject eggOne;
  public GameObject eggTwo;
  public GameObject eggThree;
  public ProgressBarMesh progress;
  private float startTime;

  public Enemy CurrentEnemy
  {
    get
    {
      return enemy;
    }
  }

  public void SetEnemy(Enemy e)
  {
    gameObject.SetActive(e != null);
    enemy = e;
    if (enemy != null)
    {
      description.SetTextID(enemy.Name, string.Empty);
    }
    // Real time is used, so the ten-second timeout in Update ignores Time.timeScale.
    startTime = Time.realtimeSinceStartup;
  }

  /// <summary>
  /// Blows away the current enemy being viewed.
  /// </summary>
  /// <param name="releasedOverObject"></param>
  public override void OnInputRelease(bool releasedOverObject)
  {
    if (releasedOverObject)
    {
      SetEnemy(null);
    }
    base.OnInputRelease(releasedOverObject);
  }

  private void Start()
  {
    s_viewer = this;
  }

  private void Update()
  {
    if (enemy != null && enemy.state == Enemy.enemyState.Dead)
    {
      enemy = null;
    }

    if (Time.realtimeSinceStartup - startTime > 10)
    {
      enemy = null;
    }

    if (Input.GetMouseButton(1))
    {
      enemy = null;
    }

    if (enemy == null)
    {
      gameObject.SetActive(false);
      return;
    }

    progress.Progress = enemy.GetHealthPercent();
    eggOne.SetActive(false);
    eggTwo.SetActive(false);
    eggThree.SetActive(false);
    // Shows the first N markers for N eggs; e.g. 2 eggs turns on eggOne and eggTwo, and any count
    // above 3 still shows three.
    if (enemy.NumberOfEggs >= 1)
    {
      eggOne.SetActive(true);
    }
    if (enemy.NumberOfEggs >= 2)
    {
      eggTwo.SetActive(true);
    }
    if (enemy.NumberOfEggs >= 3)
    {
      eggThree.SetActive(true);
    }

    Vector3 worldCoords = CameraWorld.ActiveWorldCamera.camera.
        WorldToScreenPoint(enemy.gameObject.transform.position);
    // Lifts the panel 100 screen pixels above the enemy before mapping the point into the GUI
    // camera's world space.
    worldCoords.y += 100;
    Vector3 vec = GuiManager.Instance.camera.ScreenToWorldPoint(worldCoords);
    vec.z = 1;
    gameObject.transform.position = vec;
  }
}
