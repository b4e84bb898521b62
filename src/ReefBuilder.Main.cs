using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class ReefBuilder : MonoBehaviour
{
	public Vector3 touchOffset;
	public bool doOffset;
	public ScrollArea scrollArea;
	public GameObject fishNameTrackerPrefab;

	public Action reefSetupCompleteCallback;

	private bool showFishNames = true;


	/// <summary>
	/// ReefBuilder memeber variables:
	///
	/// s_builder:          Static reference to ReefBuilder singleton object, but any
	///                     object can access ReefBuilder by calling ReefBuilder.Instance
	///
	/// currentDragObject:  This variable is only filled if the player is creating a new
	///                     object. They can see it at the current barrel and they can
	///                     drag it around before dropping it onto the map. Once they drop
	///                     it, this variable should be null.
	///
	/// lastDragObject:     This variable keeps track of the last non-null CurrentDragObject.
	///                     It exists so that scripts can get access to the CurrentDragObject
	///                     after the user releases the mouse button to drop the object. We
	///                     could pass variables around by reference, but that makes the
	///                     program flow more difficult to decipher.
	///
	/// isDragObjectOld:    This variable keeps track of if the DragObject is new or old.
	///                     isDragObjectOld == false  -  object is new, player is dragging
	///                                                  from the barrel onto the map. Player
	///                                                  must pay for the object.
	///                     isDragObjectOld == true   -  object is old, player is dragging
	///                                                  an item on the map to a new location.
	///								                 Player does not pay for the object.
	///
	/// currentSelectedObject: 	The current object that the player has selected for adjustment.
	///							When this value is non-null, the HUD is shown allowing the
	///							player to select various functions to use on the CurrentSelectedObject.
	///							We check this value to determine what object should receive
	///							button commands. Setting this value null means the player is
	///							trying to select a new object to work on.
	///             
	/// sceneCounter:       Counts the numbers of each object type in the database. Call ResetSceneCounter
	///                     whenever the database changes (objects are added or removed).
	///
	/// selectedProjector:  There can only be one water projector on the reef at a time. SelectedProjector
	///                     will point to the current projector, but may be null if there is no active 
	///                     projector.
	///
	/// </summary>

	private static ReefBuilder s_builder;
	private GameObject currentDragObject;
	private GameObject currentSelectedObject;
	private ReefBuilderPushButton currentBuildButton;
	private GameObject lastDragObject;
	private bool isDragObjectOld;
	private Dictionary<string, int> sceneCounter;
	private GameObject selectedProjector;
	private bool started;
	private bool fishNamed;

	// ------------------------------------------------------------------------
	// Properties

	/// <summary>
	/// Convenient way to get a reference to the singleton object.
	/// </summary>
	public static ReefBuilder Instance
	{
		get { return s_builder; }
	}

	public ReefBuilderPushButton CurrentBuildButton
	{
		get { return currentBuildButton; }
		set { currentBuildButton = value; }
	}

	public bool AreFishNamed{ get { return fishNamed; } }

	public GameObject CurrentDragObject
	{
		get { return currentDragObject; }
		set
		{
			// Runs only when the drag object is replaced or cleared; assigning the same object
			// again leaves its colliders disabled.
			if (currentDragObject != null && value != currentDragObject) {
				Collider c = currentDragObject.GetComponentInChildren<Collider> ();
				if (c == null) {
					AddCollider(currentDragObject);
				}

				// We want to turn back on the object's collider.
				Collider[] colliders = currentDragObject.GetComponentsInChildren<Collider>();
				foreach (Collider col in colliders) {
					col.enabled = true;
				}
			}

			currentDragObject = value;

			// Every non-null assignment is remembered in lastDragObject, so the object stays
			// reachable after this property is set back to null on drop.
			if (value != null) {
				lastDragObject = value;
				Collider c = currentDragObject.GetComponentInChildren<Collider> ();
				if (c == null) {
					AddCollider(currentDragObject);
				}

				// While the object is on its way to the reef, it is a ghost. We want
				// objects to ignore its collider.
				Collider[] colliders = currentDragObject.GetComponentsInChildren<Collider>();
				foreach (Collider col in colliders) {
					col.enabled = false;
				}
			}
			// The map cannot scroll while anything is being dragged, so a drag gesture never also
			// pans the reef.
			scrollArea.IsScrollEnabled = (currentDragObject == null);

		}
	}

	public bool ShowFishNames
	{
		get
		{
			return showFishNames;
		}
	}

	public bool IsDragObjectOld
	{
		get { return isDragObjectOld; }
		set { isDragObjectOld = value; }
	}

	public int NumReefObjectsInScene(string key)
	{
		// The counts are built lazily from the live scene and cached; any add or remove must call
		// ResetSceneCounter or later counts go stale.
		if (sceneCounter == null) {
			// Get all objects in the scene
			ReefBuildObject[] gameObjects = FindObjectsOfType(typeof(ReefBuildObject)) as ReefBuildObject[];
			if (gameObjects == null) {
				return 0;
			}
			sceneCounter = new Dictionary<string, int>();
			for (int i = 0; i < gameObjects.Length; i++) {
				int counter = 1;
				string name = gameObjects[i].Key;
				// TryGetValue sets counter to the stored count, so an existing key is incremented;
				// a first sighting starts at 1.
				if (sceneCounter.TryGetValue(name, out counter)) {
					counter++;
					sceneCounter.Remove(name);
				}
				else {
					counter = 1;
				}
				sceneCounter.Add(name, counter);
			}
		}
		int num = 0;
		if (sceneCounter.TryGetValue(key, out num)) {
			return num;
		}
		return 0;
	}

	public void ResetSceneCounter()
	{
		sceneCounter = null;
	}

	public GameObject CurrentSelectedObject
	{
		get { return currentSelectedObject; }
		set
		{
			// Showing the selection UI and switching to UI interaction happen only on a change
			// between no selection and some selection, not when one selected object is swapped for
			// another.
			if (currentSelectedObject == null && value != null) {
				// Activating
				MainMenuUI.Instance.ShowSelectedObjectUI();
				ReefBuildObject rbo = value.GetComponent<ReefBuildObject>();
				GuiManager.Instance.InteractionMode = GuiManager.UIInteractionMode.UIInteraction;
				rbo.IsDirty = false;

			} else if (currentSelectedObject != null && value == null) {
				// Deactivating
				GuiManager.Instance.InteractionMode = GuiManager.UIInteractionMode.GameInteraction;
				MainMenuUI.Instance.HideSelectedObjectUI();
				BuildScreenInputHandler.Instance.CancelCameraSnap();
			}
			// The previously selected object is saved only if it was edited, and is always marked
			// clean so it is not saved twice.
			if (currentSelectedObject != null && currentSelectedObject != value) {
				// If the object is dirty, save it
				ReefBuildObject rbo = currentSelectedObject.GetComponent<ReefBuildObject>();
				if (rbo.IsDirty) {
					Instance.SaveReefObject(currentSelectedObject);
				}
				rbo.IsDirty = false;
			}
			currentSelectedObject = value;
		}
	}

	public void RotateClockwise(float amount = 10)
	{
		if (CurrentSelectedObject == null) {
			return;
		}

		ReefBuildObject rbo = CurrentSelectedObject.GetComponent<ReefBuildObject>();
		if (rbo) {
			// The stored Rotation moves in steps of 90 whatever amount is passed, while the
			// transform turns by amount degrees; with the default of 10, one call adds 90 to
			// Rotation and turns the object 10 degrees.
			rbo.Rotation += 90;
			currentSelectedObject.transform.Rotate(currentSelectedObject.transform.up, -amount, Space.World);
			rbo.IsDirty = true;
		}
	}

	public void RotateCounterClockwise(float amount = 10)
	{
		if (currentSelectedObject == null) {
			return;
		}

		ReefBuildObject rbo = CurrentSelectedObject.GetComponent<ReefBuildObject>();
		if (rbo) {
			rbo.Rotation -= 90;
			currentSelectedObject.transform.Rotate(currentSelectedObject.transform.up, amount, Space.World);
			rbo.IsDirty = true;
		}

	}

	public void SellActive()
	{
		if (currentSelectedObject == null) {
			return;
		}
	}

	/// <summary>
	/// Given an instantiated game object, save it to our database.
	/// Assumes the object contains a ReefBuildObject component.
	/// </summary>
	/// <param name="obj"></param>
	public void SaveReefObject(GameObject obj)
	{
		ReefBuildObject rbo = obj.GetComponent<ReefBuildObject>();
		if (rbo == null) {
			Utils.Log("Trying to save " + obj.name + " but there is no ReefBuildObject attached.");
			return;
		}
		Database subDB = null;
		// An object with no database name, or one whose sub-database is no longer found, gets a
		// new entry below.
		if (rbo.databaseName != string.Empty) {
			subDB = GameDatabase.Instance.CurrentReefDB.GetSubDB(rbo.databaseName);
		}
		if (subDB == null) {
			// Generate a new unique filename for this database
			int counter = GameDatabase.Instance.CurrentReefDB.GetIntValue("c", 0);
			GameDatabase.Instance.CurrentReefDB.SetIntValue("c", counter + 1);
			subDB = GameDatabase.Instance.CurrentReefDB.CreateSubDB(counter.ToString());
			rbo.databaseName = counter.ToString();
			subDB.AddStringEntry("n", rbo.Key);
		}
		if (subDB == null) {
			return;
		}
		// "B" is written only the first time, so later saves do not overwrite it.
		if (subDB.HasInt("B") == false) {
			subDB.SetIntValue("B", Utils.DateToInt());
		}
		subDB.SetStringValue("n", rbo.Key);

		// Store the position as a string
		SerializeData sd = new SerializeData();
		Vector3 packedPos = obj.transform.position;
		sd.SetVector3(packedPos);
		subDB.SetStringValue("p", sd.ToString());

		// Now store the rotation
		sd = new SerializeData();
		Vector3 packedRot = obj.transform.rotation.eulerAngles;
		sd.SetVector3(packedRot);
		subDB.SetStringValue("r", sd.ToString());

		// Save the rotation amount
		subDB.SetFloatValue("f", rbo.Rotation);

		// Fish-specific data
		FishBehavior fb = obj.GetComponent<FishBehavior>();
		if (fb != null) {
			// The feed count is stored only when positive, so a zero value leaves any earlier
			// stored count in place.
			if (fb.FeedFish > 0)
				subDB.SetIntValue("fud", fb.FeedFish);

			subDB.SetStringValue("nm", fb.FishName);

			// Fish can have custom swim location
			sd = new SerializeData();
			sd.SetVector3(fb.swimTo);
			subDB.SetStringValue("st", sd.ToString());
		}
		// Every save is written to disk straight away.
		GameDatabase.Instance.SaveFast();
	}

	/// <summary>
	/// Given a gameobject in the world, remove it from our database.
	/// Assumes the object contains a ReefBuildObject component.
	/// </summary>
	/// <param name="obj"></param>
	public void RemoveReefObject(GameObject obj)
	{
		ReefBuildObject rbo = obj.GetComponent<ReefBuildObject>();
		if (rbo == null) {
			Utils.Log("Trying to save " + obj.name + " but there is no ReefBuildObject attached.");
			return;
		}
		rbo.IsDirty = false;

		// Store the data
		Database subDB = null;
		if (rbo.databaseName != string.Empty) {
			subDB = GameDatabase.Instance.CurrentReefDB.GetSubDB(rbo.databaseName);
		}
		// The object is destroyed only when its database entry was found; an object never saved
		// stays in the scene.
		if (subDB != null) {
			GameDatabase.Instance.CurrentReefDB.RemoveSubDB(subDB);
			GameDatabase.Instance.Save(false);

			Destroy(obj);
		}
	}

	public void CreateFishTrackerForFish(FishBehavior fb)
	{

		GameObject newObj = Instantiate(fishNameTrackerPrefab) as GameObject;
		if (newObj != null)
		{

			FishNameTracker fnt = newObj.GetComponent<FishNameTracker>();
			if (fnt)
			{
				fnt.fb = fb;
			}

		}
	}

	public ReefBuildObject CreateReefItem(string item, Vector3 pos, Vector3 rot, Database db = null)
	{
		// An item key is one tab character followed by the name of the item's sub-database, so it
		// needs at least two characters. For example, "Fclown" is tab "F" and sub-database
		// "clown".
		if (string.IsNullOrEmpty(item) || item.Length < 2) {
			// invalid item
			return null;
		}
		// First character is the tab
		string tabName = item.Substring(0, 1);
		// The rest of the character is the sub-database we will store this object under
		string subDBName = item.Substring(1, item.Length - 1);

		// When no saved entry is passed in, this is a new placement and a new entry is numbered
		// from the "c" counter, the same way as in SaveReefObject.
		if (db == null) 
		{
			int counter = GameDatabase.Instance.CurrentReefDB.GetIntValue("c", 0);
			GameDatabase.Instance.CurrentReefDB.SetIntValue("c", counter + 1);
			db = GameDatabase.Instance.CurrentReefDB.CreateSubDB(counter.ToString());
		}

		// A missing tab sub-database is not checked here, only the item inside it.
		Database subDB = ReefItemData.DB.GetSubDB(tabName).GetSubDB(subDBName);
		if (subDB == null) {
			Utils.LogError("Unable to locate Reef DB: " + tabName + " and sub-DB " + subDBName + ". The database must have changed.");
			return null;
		}

		// The Prefab Name
		string prefabName = subDB.GetStringValue("prefabName");
		ReefBuildObject script = null;
		GameObject obj = null;

		// confirm that we have a prefab management object, otherwise this won't work!
		if (PrefabManagement.Instance == null)
		{
			Utils.LogError("Could not find a prefabManagement instance in the scene, but reefbuilder wants one.");
			return null;
		}

		// Now instantiate the object
		obj = PrefabManagement.Instance.Instantiate(prefabName, pos, Quaternion.Euler(rot));
		if (obj == null) {
			Utils.LogError("PrefabManagement could not find a prefab named " + prefabName + ".");
			return null;
		}

		// Get the ReefBuildObject component and set its properties
		// If this is a new item, set it as the current selected item.
		script = obj.GetComponent<ReefBuildObject>();
		// Prefabs without a ReefBuildObject get one at runtime, plus a sphere collider when none
		// of the three collider types is present, and are moved to layer 12.
		if (script == null) {
			script = obj.AddComponent<ReefBuildObject>();
			// The object must have a collider component
			if (obj.GetComponent<BoxCollider>() == null &&
			    obj.GetComponent<SphereCollider>() == null &&
			    obj.GetComponent<MeshCollider>() == null)
			{
				SphereCollider col = obj.AddComponent<SphereCollider>();
				col.radius = 1.5f / transform.localScale.x;
			}
			obj.layer = Layers.UI;
		}

		script.ReefBuilderDB = db;
		script.prefabName = prefabName;
		script.databaseName = db.Name;
		script.name = prefabName;
		script.itemDBTabName = tabName;
		script.itemDBSubDatabaseName = subDBName;
		script.Rotation = db.GetFloatValue("f");

		if (obj != null) {
			// Everything is in world space
			transform.localScale = Vector3.one;

			// Make sure the object has a collider
			Collider col = obj.GetComponentInChildren<Collider>();
			if (col == null)
			{
				AddCollider(obj);
			}
			// fishNamed stays true once any loaded entry has a stored fish name.
			fishNamed |= db.HasString("nm");

			FishBehavior fb = obj.GetComponent<FishBehavior>();
			if (fb != null) {
				// Fish are kept a minimum height above the map before their position is set.
				MapNavigation.SetMinimumHeight(ref pos, 5, 0);
				if (fb.state == FishBehavior.State.Flock) {
					// Flocking fish wants us to place its homebase in the position we clicked
					// Then we add a random delta so they arent all stacked on top of each other
					fb.swimTo = pos;
					pos += new Vector3(UnityEngine.Random.Range(-fb.flockRadius, fb.flockRadius), 0, UnityEngine.Random.Range(-fb.flockRadius, fb.flockRadius));
					obj.transform.position = pos;
				} else {
					obj.transform.position = pos;
				}
				fb.SceneAlign(3.0f);
				obj.transform.up = Vector3.up;
			}

			// Invertebrate behaviour is picked from the object name, case-insensitive. The checks
			// run in order, so a name matching more than one word ends with the last match: crab
			// over lobster over shrimp or prawn.
			if (obj.name.ToLower().Contains("crab") || obj.name.ToLower().Contains("shrimp") || obj.name.ToLower().Contains("lobster") || obj.name.ToLower().Contains("prawn"))
			{
				ReefInvertBehavior reefInvert = obj.AddComponent<ReefInvertBehavior>();
				if (obj.name.ToLower().Contains("shrimp") || obj.name.ToLower().Contains("prawn"))
					reefInvert.PreferredHideout = ReefInvertBehavior.Hideout.Shrimp;
				if (obj.name.ToLower().Contains("lobster"))
					reefInvert.PreferredHideout = ReefInvertBehavior.Hideout.Lobster;
				if (obj.name.ToLower().Contains("crab"))
					reefInvert.PreferredHideout = ReefInvertBehavior.Hideout.Crab;

				reefInvert.FinishReload();
			}
			
		}

		return script;
	}

	/// <summary>
	/// Load the objects in ReefItemData.DB into the scene
	/// </summary>
	private IEnumerator LoadReefObjects()
	{
		// Lean operations for speed
		GameDatabase.Instance.CurrentReefDB.IsRunningLean = true;

		yield return new WaitForEndOfFrame();

		// Step through each sub-database and create it in the scene
		int i = 0;
		// NumSubDB is read on every pass, and one item is created per frame so a large reef loads
		// without stalling a single frame.
		while (i < GameDatabase.Instance.CurrentReefDB.NumSubDB) {
			Database db = GameDatabase.Instance.CurrentReefDB.GetSubDB(i);
			string name = db.GetStringValue("n");
			SerializeData posData = db.GetSerializableString("p");
			Vector3 pos = posData.GetVector3();
			SerializeData rotData = db.GetSerializableString("r");
			Vector3 rot = rotData.GetVector3();
			CreateReefItem(name, pos, rot, db);

			yield return new WaitForEndOfFrame();
			i++;
		}

		// The callback runs through LevelState when one exists, otherwise it is called directly
		// once loading ends.
		if (reefSetupCompleteCallback != null)
		{
			if (LevelState.Instance != null)
				LevelState.Instance.AddEvent(0, reefSetupCompleteCallback);
			else
				reefSetupCompleteCallback();
		}
	}

	private bool IsAParent(GameObject searchObject, GameObject parentObject)
	{
		Transform t = searchObject.transform.parent;
		while (t != null) {
			if (t.gameObject == parentObject) {
				return true;
			}
			t = t.parent;
		}
		return false;
	}

	private GameObject GetParent(GameObject searchObject)
	{
		Transform t = searchObject.transform.parent;
		while (t != null) {
			t = t.parent;
		}
		return t.gameObject;
	}

	public void SetObjectPosition(GameObject obj, Vector3 screenPosition)
	{
		if (obj == null) {
			return;
		}

		Vector3 newmouseposition = screenPosition;
		// The touch offset moves the object off the finger on iOS-style mobile input, or
		// everywhere when doOffset is set.
		if ((Utils.IsMobileDevice && (int)GuiManager.Instance.InputStyle == (int)GuiManager.GUIInputStyle.Natural)
			|| doOffset)
		{
			newmouseposition += touchOffset;
		}

		// Changing to RaycastAll, and then we will determine which of these objects lies closest to the camera.
		// Closeness is going to be important for how we handle a physical object sitting between the player and the map - if the UI is B/T the 
		// player and the map, we need to short circuit that
		Ray uiRay = CameraUI.Instance.camera.ScreenPointToRay(newmouseposition);
		Ray worldRay = CameraWorld.ActiveWorldCamera.camera.ScreenPointToRay(newmouseposition);
		RaycastHit[] hitsUI = Physics.RaycastAll(uiRay);
		RaycastHit[] hitsWorld = Physics.RaycastAll(worldRay);
		RaycastHit[] validHits = null;
		RaycastHit mouseRaycastHit = new RaycastHit();
		float? distanceToHitPoint = null;

		// Any hit from the UI camera takes priority, so world hits are ignored even when none of
		// the UI hits is on layer 11. In that case nothing is moved.
		if (hitsUI != null && hitsUI.Length > 0)
		{
			// there was a UI cast and so we want to prioritize anything that came from there (since an object blocking the UI should not be placed on the map)
			validHits = hitsUI;
			foreach (RaycastHit hit in validHits)
			{
				// we only want to check other hits that could be on the Reef
				if (hit.collider.gameObject.layer != Layers.ShellCollisionLayer)
				{
					continue;
				}

				float newDist = Vector3.Distance(hit.point, CameraUI.Instance.transform.position);

				if (distanceToHitPoint.HasValue && newDist >= distanceToHitPoint.Value)
				{
					continue;
				}

				distanceToHitPoint = newDist;
				mouseRaycastHit = hit;
			}
		}
		else if (hitsWorld != null && hitsWorld.Length > 0)
		{
			validHits = hitsWorld;
			foreach (RaycastHit hit in validHits)
			{
				// we only want to check other hits that could be on the Reef
				if (hit.collider.gameObject.layer != Layers.ShellCollisionLayer)
				{
					continue;
				}

				float newDist = Vector3.Distance(hit.point, CameraWorld.ActiveWorldCamera.transform.position);

				if (distanceToHitPoint.HasValue && newDist >= distanceToHitPoint.Value)
				{
					continue;
				}

				distanceToHitPoint = newDist;
				mouseRaycastHit = hit;
			}					
		}

		if (validHits != null && distanceToHitPoint.HasValue)
		{
			// Dirty the object
			ReefBuildObject rbo = obj.GetComponent<ReefBuildObject>();
			if (rbo) {
				rbo.IsDirty = true;
			}

			FishBehavior fb = obj.GetComponent<FishBehavior>();
			if (fb) {
				// Fish use a slightly different algorithm for calculating the desired position
				// They are always perpendicular to the ground, but we make sure they are above it
				obj.transform.up = Vector3.up;
				fb.SceneAlign(3.0f);
				Vector3 targetPosition = mouseRaycastHit.point;
				MapNavigation.SetMinimumHeight(ref targetPosition, 3, 0);
				obj.transform.position = targetPosition;
				fb.swimTo = targetPosition;
			} else {

				obj.transform.up = mouseRaycastHit.normal;
				obj.transform.position = mouseRaycastHit.point;
			}
		}
	}

	private void HandleMouseInput()
	{

		if (Input.GetKeyDown(KeyCode.Escape)) {
			Debug.Break();
		}

		// Mouse input
		if (Utils.IsMousePressed()) {
			SetObjectPosition(CurrentDragObject, Input.mousePosition);
		} else if (Utils.IsMouseButtonReleased()) {
			if (CurrentDragObject) {
				// Did the user release the mouse over a UI element?
				Ray ray = CameraUI.Instance.camera.ScreenPointToRay(Input.mousePosition);
				RaycastHit[] hits = Physics.RaycastAll(ray);
				// Releasing over any UI collider cancels the placement: the new object is
				// destroyed and nothing is charged.
				if (hits != null && hits.Length > 0) {
					// Remove the future object, return the spent busines to the menu
					Destroy(CurrentDragObject);
					CurrentDragObject = null;
					CurrentBuildButton = null;
					return;
				}
				// A new object must have come from a build button, since the button supplies the
				// item and its cost.
				if (IsDragObjectOld == false && CurrentBuildButton == null) {
					Utils.LogError("Could not find ReefBuildObject on our current DragObject.");
					Destroy (CurrentDragObject);
					CurrentDragObject = null;
					CurrentBuildButton = null;
					return;
				}

				// debit if this is an inventory item and we arent in godmode
				bool consumingItem = false;
				// Payment is taken only for new objects outside god mode; stock in the inventory
				// is used first, and coins are charged only when none is left.
				if (!UserPreferences.Instance.GodMode && !IsDragObjectOld) 
				{
					int inventoryCount = GameDatabase.Instance.ReefItemCount(CurrentBuildButton.itemDB.Parent.Name, CurrentBuildButton.itemDB.Name);
					if (inventoryCount > 0)
					{
						// we have some in the inventory, pull one out
						GameDatabase.Instance.RemoveReefItem(CurrentBuildButton.itemDB.Parent.Name, CurrentBuildButton.itemDB.Name);
						consumingItem = true;

					}
					else
					{
						Wallet.Instance.PurchasedCoins -= CurrentBuildButton.Cost;
						// using a purchase fish effect
						SoundEffect.Instance.Play(Sfx.Effect.PurchaseFish);
					}

					// propagate the coins through 
					MainMenuUI.Instance.DirtyCamera();
				}

				// We are placing an object from the menu onto the map				
				// Update the lastObjectPlaced Date in the build button
				if (CurrentBuildButton != null) {

					CurrentBuildButton.UpdateDatabaseValues();

				}

				// Save the object to the database
				ResetSceneCounter();
				// Selecting the dropped object marks it dirty, so it is saved when it is later
				// deselected.
				CurrentSelectedObject = CurrentDragObject;
				ReefBuildObject rbo = CurrentSelectedObject.GetComponent<ReefBuildObject>();
				if (rbo != null) {
					rbo.IsDirty = true;
				} else {
					Instance.SaveReefObject(CurrentDragObject);
				}

				ReefInvertBehavior rib = CurrentSelectedObject.GetComponent<ReefInvertBehavior>();
				// Reef invertebrate behavior gets awkward when it gets dropped in
				if (rib != null) {
					rib.FinishDrop();
				}
				//Save
				GameDatabase.Instance.SaveFast();	
				// If this is a fish: make sure of a couple things.
				FishBehavior fb = CurrentDragObject.GetComponent<FishBehavior>();
				if (fb) {
					// Turn off the ghost fish animations
					fb.enabled = true;

					// count the fish that just got positioned - it's a "new" purchase and not one from the inventory
					if (!consumingItem && !IsDragObjectOld)
					{
						SelviroAchievements.Instance.FishCollector.Count++;
					}

				}
				// Turn off the ghost fish animations
				Animator[] animators = CurrentDragObject.GetComponentsInChildren<Animator>();
				foreach (Animator a in animators) {
					a.enabled = true;
				}

				Animation[] animations = CurrentDragObject.GetComponentsInChildren<Animation>();
				foreach (Animation a in animations) {
					a.enabled = true;
				}

				// The colliders turned off during the drag are turned back on before the drag
				// object is cleared.
				Collider[] colliders = CurrentDragObject.GetComponentsInChildren<Collider>();
				foreach (Collider col in colliders) {
					col.enabled = true;
				}

				// We dropped it, so clear the CurrentDragObject so we can snap back to normal
				CurrentDragObject = null;
				CurrentBuildButton = null;
			}
		}
	}

	/// <summary>
	/// Awake
	/// </summary>
	private void Awake()
	{
		// The latest ReefBuilder to wake becomes the instance; others are not destroyed.
		s_builder = this;
	}

	/// <summary>
	/// Game start
	/// </summary>
	private void Start()
	{
		// Loading runs as a coroutine, so the checks below run before any saved objects exist.
		StartCoroutine("LoadReefObjects");

		// Validation: Are the prefabs listed in ReefItemData DB in PrefabManagement?
		if (ApplicationState.IsPreRelease) {
			Database tabDB = ReefItemData.DB.GetSubDB("F", false);
			tabDB.EnumSubDatabases((Database sub) => {
				if (!Localize.HasString(sub.GetStringValue("namekey"), null)) {
					Debug.LogError("Reef build error! Localized Name for " + sub.GetStringValue("namekey") + " is not defined");
				}
				if (PrefabManagement.Instance.FindPrefab(sub.GetStringValue("prefabname")) == null) {
					Debug.LogError("Reef build error! Prefab for " + sub.Path + " could not be found.");
				}
				if (MaterialManagement.Instance.FindMaterial(sub.GetStringValue("materialname")) == null) {
					Debug.LogError("Reef build error! Material for " + sub.GetStringValue("materialname", "materialname not defined for " + sub.Path) + " could not be found.");
				}				
				return true;
			});			
			tabDB = ReefItemData.DB.GetSubDB("C", false);
			tabDB.EnumSubDatabases((Database sub) => {
				if (!Localize.HasString(sub.GetStringValue("namekey"), null)) {
					Debug.LogError("Reef build error! Localized Name for " + sub.GetStringValue("namekey") + " is not defined");
				}
				if (PrefabManagement.Instance.FindPrefab(sub.GetStringValue("prefabname")) == null) {
					Debug.LogError("Reef build error! Prefab for " + sub.Path + " could not be found.");
				}
				if (MaterialManagement.Instance.FindMaterial(sub.GetStringValue("materialname")) == null) {
					Debug.LogError("Reef build error! Material for " + sub.GetStringValue("materialname", "materialname not defined for " + sub.Path) + " could not be found.");
				}
				return true;
			});
			tabDB = ReefItemData.DB.GetSubDB("o", false);
			tabDB.EnumSubDatabases((Database sub) => {
				if (!Localize.HasString(sub.GetStringValue("namekey"), null)) {
					Debug.LogError("Reef build error! Localized Name for " + sub.GetStringValue("namekey") + " is not defined");
				}
				if (PrefabManagement.Instance.FindPrefab(sub.GetStringValue("prefabname")) == null) {
					Debug.LogError("Reef build error! Prefab for " + sub.Path + " could not be found.");
				}
				if (MaterialManagement.Instance.FindMaterial(sub.GetStringValue("materialname")) == null) {
					Debug.LogError("Reef build error! Material for " + sub.GetStringValue("materialname", "materialname not defined for " + sub.Path) + " could not be found.");
				}
				return true;
			});
			tabDB = ReefItemData.DB.GetSubDB("i", false);
			tabDB.EnumSubDatabases((Database sub) => {
				if (!Localize.HasString(sub.GetStringValue("namekey"), null)) {
					Debug.LogError("Reef build error! Localized Name for " + sub.GetStringValue("namekey") + " is not defined");
				}
				if (PrefabManagement.Instance.FindPrefab(sub.GetStringValue("prefabname")) == null) {
					Debug.LogError("Reef build error! Prefab for " + sub.Path + " could not be found.");
				}
				if (MaterialManagement.Instance.FindMaterial(sub.GetStringValue("materialname")) == null) {
					Debug.LogError("Reef build error! Material for " + sub.GetStringValue("materialname", "materialname not defined for " + sub.Path) + " could not be found.");
				}
				return true;
			});
			tabDB = ReefItemData.DB.GetSubDB("d", false);
			tabDB.EnumSubDatabases((Database sub) => {
				if (!Localize.HasString(sub.GetStringValue("namekey"), null)) {
					Debug.LogError("Reef build error! Localized Name for " + sub.GetStringValue("namekey") + " is not defined");
				}
				if (PrefabManagement.Instance.FindPrefab(sub.GetStringValue("prefabname")) == null) {
					Debug.LogError("Reef build error! Prefab for " + sub.Path + " could not be found.");
				}
				if (MaterialManagement.Instance.FindMaterial(sub.GetStringValue("materialname")) == null) {
					Debug.LogError("Reef build error! Material for " + sub.GetStringValue("materialname", "materialname not defined for " + sub.Path) + " could not be found.");
				}
				return true;
			});
			tabDB = ReefItemData.DB.GetSubDB("s", false);
			tabDB.EnumSubDatabases((Database sub) => {
				if (!Localize.HasString(sub.GetStringValue("namekey"), null)) {
					Debug.LogError("Reef build error! Localized Name for " + sub.GetStringValue("namekey") + " is not defined");
				}
				if (PrefabManagement.Instance.FindPrefab(sub.GetStringValue("prefabname")) == null) {
					Debug.LogError("Reef build error! Prefab for " + sub.Path + " could not be found.");
				}
				if (MaterialManagement.Instance.FindMaterial(sub.GetStringValue("materialname")) == null) {
					Debug.LogError("Reef build error! Material for " + sub.GetStringValue("materialname", "materialname not defined for " + sub.Path) + " could not be found.");
				}
				return true;
			});
		}

	}

	/// <summary>
	/// Update
	/// </summary>
	private void Update()
	{
		if (PlayerProfile.Instance != null) {
			showFishNames = PlayerProfile.Instance.GetProfileBool("showfishnames", false);
		}

		// If there is a currently selected object, let user snap to it with a button
		if (CurrentSelectedObject != null) {
			BuildScreenInputHandler.Instance.SnapToPosition(CurrentSelectedObject.transform.position);
			// Right click or Escape drops the selection, and also discards an object still being
			// dragged, since that object was never placed.
			if (Input.GetMouseButtonDown(1) || Input.GetKeyDown(KeyCode.Escape))
			{
				// Deactivate
				if (CurrentDragObject != null) {
					// Remove from the world - it was a new object
					Destroy(CurrentDragObject);
					CurrentDragObject = null;
				}
				CurrentSelectedObject = null;
				CurrentBuildButton = null;
			}
		}

		HandleMouseInput();
	}

	private void AddCollider(GameObject obj)
	{
		// Colliders are added by preference: a mesh collider for a mesh on the root, else a box on
		// the first skinned mesh, else a box on the first renderer; with none of these nothing is
		// added.
		if (obj.collider == null)
		{
			MeshFilter mf = obj.GetComponent<MeshFilter>();
			if (mf != null)
			{
				obj.AddComponent<MeshCollider>();
			}
			else
			{
				SkinnedMeshRenderer skinmesh = obj.GetComponentInChildren<SkinnedMeshRenderer>();
				if (skinmesh != null)
				{
					skinmesh.gameObject.AddComponent<BoxCollider>();
				}
				else
				{
					// do a box from the renderer stuff
					Renderer r = obj.GetComponentInChildren<Renderer>();
					if (r != null)
					{
						r.gameObject.AddComponent<BoxCollider>();
					}
				}
			}
		}
	}

}
