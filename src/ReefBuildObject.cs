using UnityEngine;

/// <summary>
/// A placed reef item. It keeps its item database entry and cost, handles select and drag input,
/// and saves itself when disabled if it was changed.
/// </summary>
public class ReefBuildObject:MonoBehaviour
{
	public Database db = null;
	public Database rbodb = null;// reef builder object database is what the database should be replaced with
	public Database reefDB = null;// this is the current database that the Build_Object is currently attached to.
	public string prefabName = string.Empty;
	
	public string databaseName = string.Empty;
	public string itemDBSubDatabaseName = string.Empty;
	public string itemDBTabName = string.Empty;
	
	public float rotation = 0.0f;	
	private bool dirty;
	
	#region NGUI Inputs

	// when mouse is clicked on object
	public void OnInputPress() {
		if(!ReefBuilder.Instance)
			return;
		
		// A press on the already selected item turns it into a drag of an existing object and
		// clears the selection.
		if(ReefBuilder.Instance.CurrentSelectedObject == gameObject) {
			ReefBuilder.Instance.CurrentDragObject = gameObject;
			ReefBuilder.Instance.IsDragObjectOld = true;
			ReefBuilder.Instance.CurrentSelectedObject = null;
		}
	}

	public void OnInputRelease(bool releasedOverObject) {
		if(!ReefBuilder.Instance) {
			return;
		}

		if(!BuildScreenInputHandler.Instance.BuildMode) {
			return;
		}

		
		
		// The release only selects when it happens over this object, in build mode, and not during
		// a screen drag. The selection is cleared before being set to this object.
		if(!releasedOverObject) {
			return;
		}		

		if(BuildScreenInputHandler.Instance!=null)
		{
			if(BuildScreenInputHandler.Instance.IsDragging)
			{
				return;
			}
		}
		
		ReefBuilder.Instance.IsDragObjectOld = false;
		ReefBuilder.Instance.CurrentDragObject = null;
		ReefBuilder.Instance.CurrentSelectedObject = null;
		ReefBuilder.Instance.CurrentBuildButton = null;
		ReefBuilder.Instance.CurrentSelectedObject = gameObject;
	}
	
	
	#endregion
	
	/// <summary>
	/// The tab name and sub-database name are joined with no separator.
	/// </summary>
	public string Key { get { return itemDBTabName + itemDBSubDatabaseName; } }

	public bool IsDirty {
		get { return dirty; }
		set { dirty = value; }
	}
	
	public float Rotation
	{
		get { return rotation; }
		set {
			// Folds the value into the range (0, 360], so 0 is stored as 360. Only one correction
			// is made, so a value of 720 or more stays above 360.
			if(value > 360f || Mathf.Approximately(value, 360f))
			{
				value-=360f;
			}
			if(value < 0.0f || Mathf.Approximately(value, 0f))
			{
				value+=360f;
			}
			rotation = value; 
		}
	}
	
	/// <summary>
	/// Which database does this build object reference?
	/// </summary>
	public Database ItemDatabase {
		get {
			if(db == null) {
				Database dbSub = ReefItemData.DB.GetSubDB(itemDBTabName, false);
				if(dbSub != null) {
					db = dbSub.GetSubDB(itemDBSubDatabaseName, false);
				}				
			}
			return db;
		}
	}
	
	public Database ReefBuilderDB {
		set { rbodb = value;}
		get { return rbodb; }
	}

	//refund lobsters if an item is sold by the player (refund lobsters = cost * refundPercent)
	private float refundPercent = 0.5f;
	/// <summary>
	/// Truncates toward zero. For example, cost 15 gives a refund of 7.
	/// </summary>
	public int GetRefund {get {return (int)(Cost * refundPercent);} }

	private int cost = 0;
	public int Cost {get { return cost ;} }
	
	void OnDisable() {
		// Must first check the database is the current database
		// The database could also no longer be in the game and had a new one loaded into place, we don't want the item to save a database that is not in the game any longer
		if(GameDatabase.Instance.CurrentReefDB == reefDB) {
			if(ReefBuilder.Instance != null && dirty)
			{
				ReefBuilder.Instance.SaveReefObject(gameObject);
				dirty = false;
			}
		}
	}
	
	void OnEnable() {
		reefDB = GameDatabase.Instance.CurrentReefDB;
	}

	void Start()
	{
		// added this here just in case everything else fails
		if(GetComponent<FishUIDispatch>() == null)
		{
			gameObject.AddComponent<FishUIDispatch>();
		}

		// The cost is read only when both names are set. Otherwise Cost stays 0 and so does the
		// refund.
		if(itemDBSubDatabaseName != string.Empty && itemDBTabName != string.Empty) {
			Database dbSub = ReefItemData.DB.GetSubDB(itemDBTabName, false);
			if(dbSub != null) {
				Database subDB = dbSub.GetSubDB(itemDBSubDatabaseName, false);
				if(subDB != null)
				{
					db = subDB;
					cost = subDB.GetIntValue("Cost", 0);
					FishBehavior fishBehavior = GetComponent<FishBehavior>();
					if(fishBehavior)
					{
						fishBehavior.Cost = this.cost;
					}
				}
			}
		}

		if(GetComponent<FishUIDispatch>() != null)
		{
			GetComponent<FishUIDispatch>().toolTip = prefabName;// makes the tool tip prefab name, uses the fish ui dispatch script to accomplish this
		}
	}
	
	void Update()
	{
		// adding update here to keep the build trays from listening to the object's clicks
		this.gameObject.layer = Layer.ReefBuilder0;
	}

}
