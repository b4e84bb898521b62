using UnityEngine;

/// <summary>
/// This is an instance of a location where we can spawn enemies.
/// </summary>
[AddComponentMenu("SelviRo/In-Game/Enemy/EnemyEmitter")]
public class EnemyEmitter : MonoBehaviour
{
  public PathFinding path;          // Path to follow
  public int[] pathStateList;	// Ordered list of path-following instructions
  public bool swimming;             // True if emitter is supposed to swim.
  public int emitterIndex;

  #region Private Members

  private int counter = 0;
  #endregion
  #region MonoBehaviour Functions

  private void Awake()
  {
    // Default tag
    gameObject.tag = "Enemy Emitter";
  }

  private void Start()
  {
  }

  #endregion
  #region Emit Methods

  /// <summary>
  /// Returns an enemy reference
  /// </summary>
  public Enemy Emit(EnemyEmission emit)
  {
    GameObject emitType = EnemyController.GetPrefabFromType(emit.type);

    if (emitType == null)
    {
      Debug.LogError("Prefab for enemy " + emit.type + " is null.");
      return null;
    }

    // Create a parent game object that we can use to position the final result, while
    // manipulating the actual emitted fish/wumpuss into position.
    GameObject emittedObject = new GameObject(emit.type.ToString());

    // Emit the object at origin waypoint

    GameObject emittedItem = (GameObject)
      Instantiate(emitType, transform.position, Quaternion.identity);

    // We can figure out where walk path starts, from the initial point in this path state
    PathFinding.PathState initialState = path.GetPathState(pathStateList[0]);

    // These asserts run after path has already been dereferenced on the line above, so a null path
    // fails there first.
    Utils.Assert(emittedObject != null, "Parent of the emitted object is null");
    Utils.Assert(path != null, "Path list is null");
    Utils.Assert(path.nodeList != null, "Path node list is null");

    // Set the position of the emitted
    emittedObject.transform.position = path.nodeList[initialState.start].Pos;

    // Attach the emitted object to the parent.
    emittedItem.transform.parent = emittedObject.transform;
    // The visible model sits 0.57 units below the parent, so the parent's position is the path
    // node and the model is offset from it.
    emittedItem.transform.localPosition = new Vector3(0, -0.57f, 0);

    // Add the fish behavior to the parent object.
    // That object forces a "walk path state" onto this enemy, and
    // overrides swimming animation.
    FishBehavior fish = emittedObject.AddComponent(typeof(FishBehavior)) as FishBehavior;
    fish.emotion = FishBehavior.Emotion.Normal;
    fish.state = FishBehavior.State.WalkPath;
    fish.path = path;
    fish.PathStateList = pathStateList;
    // Head start is fixed at 2 for every emitted enemy, whatever the prefab sets.
    fish.headStart = 2;	// Overrides "head start" time - presents more nodes to enemy controller.
    fish.snapToGround = GameState.Instance.CurrentLevelDB.GetBoolValue("snapground", false);
    fish.SetEnemyPosition(emit.pos);

    // We emit a parented object because we want to insert a fish behavior component
    // as the parent object, to control the actual emitted object.
    Enemy e = emittedObject.AddComponent(typeof(Enemy)) as Enemy;
    // Enemy is added here by AddComponent, so this branch only runs if AddComponent returns null.
    // The parent object is not destroyed in that case, only the child.
    if (!e)
    {
      Destroy(emittedItem);
      Debug.LogError("Enemy prefab " + emitType + " does not have an Enemy component attached to it.");
      return null;
    }

    e.SetType(emit.type);
    e.UniqueID = emit.ID;
    e.EmitPosition = emit.pos;
    e.IsSwimming = swimming;
    e.EmitterID = emitterIndex;

    EnemyController.Instance.AddTrackedEnemy(e);

    // Rename the emitted object to be unique
    emittedObject.name = emittedObject.name + counter;
    ++counter;
    return e;
  }

  public void ReachGoal(object data)
  {
    EnemyController.Instance.ReachGoal(data);
  }

  #endregion

  private void OnDrawGizmos()
  {
    Gizmos.DrawIcon(transform.position, "Enemy Emitter");
  }
}
