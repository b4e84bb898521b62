/*
 * Menu button for placing one reef item. It reads the item's entry (itemDB) and its data entry
 * (itemDataDB, found by tab letter and name), decides whether the item is hidden or locked, and
 * shows its name, hint texts, lock icon and either a cost or an owned count.
 * UpdateDatabaseValues(string, int, Database) binds the entries, registers a store item and
 * refreshes the display. On press, the same lock, purchase and coin checks run again, and the item
 * prefab is spawned at the ground point under the screen centre and handed to ReefBuilder as the
 * object being dragged.
 */
using UnityEngine;

[AddComponentMenu( "User Interfaces/SelviRo/Main Menu/Push Button" )]
public class ReefBuilderPushButton : PushButton
{
	/// <summary>
	/// The image to render for the fish in the builder
	/// </summary>
	public Renderer previewImage;
	
	public Renderer lockImage;
	public LocalizeText nameText;
	public LocalizeText premiumText;
	public LocalizeText findText;
	public LocalizeText unlockText;
	public LocalizeText hatchText;
	public CCText costText;
	public string databaseName;
	public int tab;
	public CCText countText;
	private ReefStoreItem storeItem;
	private int itemCount;
	public Database itemDB;
	public Database itemDataDB;
	/// <summary>
	/// Cached GodMode preference; while true, Locked returns false and the owned count is forced to
	/// 1.
	/// </summary>
	private bool lastGodState;
	
	public string PrefabName
	{
		get
		{
			// Returns "NOTFOUND" when there is no data entry, and an empty string when the entry
			// has no "prefabName".
			if(itemDataDB != null)
			{
				string prefabName = itemDataDB.GetStringValue("prefabName", string.Empty);
				
				return prefabName;
			}
			
			return "NOTFOUND";
		}
	}
	
	public bool IsHidden
	{
		// Only items with a "fishtrap" key can be hidden. In free-to-play builds, a missing store
		// product hides the item and a purchased one shows it; otherwise the item is hidden only
		// in demo builds.
		get
		{
			if(itemDB != null && itemDB.HasString("fishtrap"))
			{
				if(ApplicationState.IsFreeToPlay)
				{
					StoreItem hideThingyItem = Store.Instance.FindStoreItem(itemDB.GetStringValue("fishtrap", string.Empty));
					if(hideThingyItem == null) return true;
					if(hideThingyItem.IsPurchased) return false;
				}
				
				if(ApplicationState.IsDemoBuild) return true;
			}
			
			return false;
		}
	}
	
	public bool Locked
	{
		// Checks run in order: god mode unlocks and a hidden item is locked. A premium item in a
		// non-premium game stays locked unless the build is free-to-play and its "fishtrap"
		// product is purchased. Every other item asks GameDatabase, passing its stored "locked"
		// flag, which UpdateDatabaseValues writes back after each refresh.
		get
		{
			if(lastGodState) return false;
			if(IsHidden) return true;
			if(!GameDatabase.Instance.IsGamePremium && itemDB.GetBoolValue("premium", false))
			{
				
				if(ApplicationState.IsFreeToPlay)
				{
					StoreItem hideThingyItem = Store.Instance.FindStoreItem(itemDB.GetStringValue("fishtrap", string.Empty));
					if(hideThingyItem != null)
					{
						if(hideThingyItem.IsPurchased)
						{
							return false;
						}
					}
				}
				
				return true;
			}
			else
			{
    			return GameDatabase.Instance.IsReefItemLocked( itemDB.Parent.Name, itemDB.Name, itemDB.GetBoolValue("locked", false) );
			}
		}
	}
	
	public int Cost
	{
		get
		{
			// Needs itemDataDB to be set; an entry without "cost" costs 0.
			return itemDataDB.GetIntValue("cost", 0);
		}
	}
	
	public void UpdateDatabaseValues()
	{
		if( previewImage != null && previewImage.material != null )
		{
			if(MaterialManagement.Instance != null)
			{
				previewImage.material = MaterialManagement.Instance.FindMaterial(itemDataDB.GetStringValue("materialName", "NONE"));
			}
		}
		
		// The owned count is clamped to 0..100, so 250 owned shows as "x100".
		itemCount = Mathf.Clamp( GameDatabase.Instance.ReefItemCount( itemDB.Parent.Name, itemDB.Name ), 0, 100 );
		bool canPurchase = itemDataDB.GetBoolValue("canPurchase", false);
		bool lockedByGoal = Locked;
		
		if( lastGodState )
		{
			itemCount = 1;
		}
		
		// Stores the computed lock state in the item entry, where Locked later reads it back for
		// IsReefItemLocked.
		itemDB.SetBoolValue("locked", lockedByGoal);
		
		if(lockedByGoal)
		{
			// Each hint text follows its own flag. With a "fishtrap" product, premiumText shows
			// that product's title; otherwise it appears only when no hint text is enabled.
			StoreItem item = Store.Instance.FindStoreItem(itemDB.GetStringValue("fishtrap", string.Empty));
			findText.renderer.enabled = itemDB.GetBoolValue("FindInGame", false);
			unlockText.renderer.enabled = itemDB.GetBoolValue("UnlockInGame", false);
			hatchText.renderer.enabled = itemDB.GetBoolValue("hatch", false);
			
			if(item != null)
			{
				premiumText.SetTextID(item.Title, null);
			}
			else
			{
				premiumText.renderer.enabled = !findText.renderer.enabled && !unlockText.renderer.enabled && !hatchText.renderer.enabled;
			}
			
			// When costText is set, its visibility is assigned again further down from
			// lockedByGoal.
			costText.renderer.enabled = false;
			
		}
		else
		{
			premiumText.renderer.enabled = false;
			findText.renderer.enabled = false;
			unlockText.renderer.enabled = false;
			hatchText.renderer.enabled = false;
		}
		
		if( nameText != null )
		{
			// A locked item uses its name key with "locked" appended, for example key K becomes
			// "Klocked", but only when that string exists.
			bool bHasString = Localize.HasString(itemDataDB.GetStringValue("nameKey", string.Empty) + "locked", null);
			if(lockedByGoal && bHasString)
			{
				nameText.SetTextID(itemDataDB.GetStringValue("nameKey", string.Empty) + "locked", string.Empty);
			}
			else
			{
				nameText.SetTextID(itemDataDB.GetStringValue("nameKey", string.Empty), string.Empty);
			}
		
		}
		
		if( costText != null )
		{
			costText.renderer.enabled = true;
			// A count of 0 means the item must be bought. If it is not purchasable, no text is
			// shown. If it is purchasable, the cost is shown, with the invalid material and an
			// inactive button when it exceeds PurchasedCoins (for example cost 50 with 30 coins).
			// A count above 0 shows "x" plus the count and stays active.
			if( itemCount == 0 )
			{
				if( canPurchase == false )
				{
					costText.Text = string.Empty;
				}
				else
				{
					costText.Text = Cost.ToString();
					if(Cost > Wallet.Instance.PurchasedCoins)
					{
						costText.renderer.sharedMaterial = MainMenuUI.Instance.invalidCostMaterial;
						IsActive = false;
					}
					else
					{
						costText.renderer.sharedMaterial = MainMenuUI.Instance.validCostMaterial;
						IsActive = true;
					}
				}
			}
			else
			{
				costText.renderer.sharedMaterial = MainMenuUI.Instance.validCostMaterial;
				costText.Text = "x" + itemCount.ToString();
				IsActive = true;
			}
			
			costText.renderer.enabled = !lockedByGoal;
			
		}
		
		if(lockImage != null)
		{
			lockImage.renderer.enabled = lockedByGoal;
		}
		
		// Locking overrides any IsActive value set above.
		if(lockedByGoal)
		{
			IsActive = false;
		}
		
		// Names the GameObject after the localized itemDB "namekey" string.
		gameObject.name = "Build button " + Localize.GetString( itemDB.GetStringValue( "namekey", string.Empty ) );
	}
	
	public void UpdateDatabaseValues(string databaseName, int tab, Database itemDB)
	{
		// Binds the entries. An existing itemDataDB is kept, and the lookup happens before itemDB
		// is checked for null. When a Store exists, a ReefStoreItem built from the "store" and
		// "namekey" values and the data entry's tab and name is registered before the refresh.
		this.databaseName = databaseName;
		this.tab = tab;
		this.itemDB = itemDB;
		if(itemDataDB == null)
		{
			itemDataDB = GetDB(databaseName, tab);
		}
		
		if( itemDB == null )
		{
			Debug.LogError("Subdatabase " + databaseName + " not found!");
			return;
		}
		
		if( Store.Instance != null )
		{
			this.storeItem = new ReefStoreItem( itemDB.GetStringValue( "store", string.Empty ), Localize.GetString( itemDB.GetStringValue( "namekey", string.Empty ) ), Localize.GetString( itemDB.GetStringValue( "namekey", string.Empty ) ), itemDataDB.Parent.Name, itemDataDB.Name );
			Store.Instance.AddStoreItem( this.storeItem );
		}
		
		UpdateDatabaseValues();
	}
	
	public Database GetDB(string databaseName, int tab)
	{
		// Maps tab 0..5 to a sub-database letter; for example, tab 1 reads sub-database "F" and
		// then databaseName. Any other tab returns null.
		string tabName;
		switch( tab )
		{
		case 0:
			tabName = "D";
			break;
		case 1:
			tabName = "F";
			break;
		case 2:
			tabName = "C";
			break;
		case 3:
			tabName = "O";
			break;
		case 4:
			tabName = "I";
			break;
		case 5:
			tabName = "S";
			break;
		default:
			return null;
		}
		return ReefItemData.DB.GetSubDB(tabName).GetSubDB( databaseName );
	}
	
	public override void DoButtonAction()
	{
		base.DoButtonAction();
	}
	
	public override void OnInputPress()
	{
		// Repeats the lock, purchase and coin checks of UpdateDatabaseValues with fresh values and
		// returns silently when any of them fails, so the state is checked at press time rather
		// than only at the last refresh.
		if(!Active)
		{
			return;
		}
		
		if( !PrefabManagement.Instance )
		{
			Utils.LogError("No instance of PrefabManagement found in the scene, but ReefBuilderPushButton wants one.");
			return;
		}

		if( itemDB == null )
		{
			Utils.LogError("Clicked on a build button that doesn't have a database item associated with it");
			return;
		}

		itemCount = Mathf.Clamp( GameDatabase.Instance.ReefItemCount( itemDB.Parent.Name, itemDB.Name ), 0, 100 );
		bool canPurchase = itemDataDB.GetBoolValue("canPurchase", false);
		bool lockedByGoal = Locked;
		
		if( lastGodState )
		{
			itemCount = 1;
		}
		
		if( lockedByGoal  )
		{
			return;
		}
		
		// A count above 0 skips the purchase and coin checks entirely.
		if( itemCount == 0 )
		{
			if( !canPurchase )
			{
				return;
			}
			if( Cost > Wallet.Instance.PurchasedCoins )
			{
				return;
			}
		}
		
		// The ray goes through the screen centre, not through the pointer position.
		Vector3 mousePos = new Vector3( Screen.width / 2f, Screen.height / 2f, 0.0f );
		Ray cameraepoint = CameraWorld.ActiveWorldCamera.camera.ScreenPointToRay(mousePos);
		Vector3 bubblePos = Vector3.zero;
	
		RaycastHit[] backgroundHits = Physics.RaycastAll(cameraepoint);
		if (backgroundHits != null) 
		{
			foreach(RaycastHit hit in backgroundHits)
			{
				// Uses the first hit on the ground layer and lifts it by 3 units. With no hit, the item
				// spawns at the world origin.
				if(hit.collider.gameObject.layer == Layers.ShellCollisionLayer)
				{
					bubblePos = hit.point;
					bubblePos.y += 3f;
					break;
				}
			}
		}		

		// A spawned item becomes ReefBuilder's drag object, clears the selection, marks tutorial
		// steps "r3" and "r5" complete and records this button. A missing prefab logs a message
		// and stops.
		GameObject item = PrefabManagement.Instance.Instantiate( PrefabName, bubblePos, Quaternion.identity );
		if( item != null )
		{
			ReefBuilder.Instance.CurrentDragObject = item;
			ReefBuilder.Instance.CurrentSelectedObject = null;
			
			SelviroTutorial.Instance.TutorialComplete("r3");
			SelviroTutorial.Instance.TutorialComplete("r5");
			
			FishBehavior fish = item.GetComponent<FishBehavior>();
			if( fish != null )
			{
				fish.SceneAlign(3);
			}
			ReefBuilder.Instance.CurrentBuildButton = this;
		}
		else
		{
			Utils.Log("Could not find a prefab named " + PrefabName + " in the prefab manager.");
			return;
		}
		
		// FishBehavior is disabled. A ReefBuildObject is added if absent and then given the prefab
		// name, sub-database and tab names, and the item entry.
		FishBehavior fishB = item.GetComponent<FishBehavior>();
		if( fishB )
		{
			fishB.enabled = false;
		}
		ReefBuildObject ro = item.GetComponent<ReefBuildObject>();
		if( !ro )
		{
			ro = item.AddComponent<ReefBuildObject>();
		}
		ro.prefabName = this.PrefabName;
		ro.itemDBSubDatabaseName = this.databaseName;
		ro.itemDBTabName = this.itemDataDB.Parent.Name;
		ro.name = this.PrefabName;
		ro.db = this.itemDB;
		
		// Invertebrates are detected by name. The hideout checks run in sequence, so a name
		// matching several words keeps the last match: crab beats lobster, which beats shrimp or
		// prawn.
		if(item.name.ToLower().Contains("crab")
			|| item.name.ToLower().Contains("shrimp")
			|| item.name.ToLower().Contains("lobster")
			|| item.name.ToLower().Contains("prawn"))
		{
			ReefInvertBehavior invertBehavior = item.AddComponent<ReefInvertBehavior>();
			if(item.name.ToLower().Contains("shrimp")
				|| item.name.ToLower().Contains("prawn"))
			{
				invertBehavior.PreferredHideout = ReefInvertBehavior.Hideout.Shrimp;
			}
			
			if(item.name.ToLower().Contains("lobster"))
			{
				invertBehavior.PreferredHideout = ReefInvertBehavior.Hideout.Lobster;
			}
			
			if(item.name.ToLower().Contains("crab"))
			{
				invertBehavior.PreferredHideout = ReefInvertBehavior.Hideout.Crab;
			}
			
			invertBehavior.currentState = ReefInvertBehavior.WalkState.WalkToEntry;
		}
		
		// Refreshes this button after spawning, before the base press handling runs.
		this.UpdateDatabaseValues();
		base.OnInputPress ();
	}
	
	public override void OnInputRelease(bool releasedOverObject)
	{
		base.OnInputRelease(releasedOverObject);
	}
	
	public override void OnHoverEnd()
	{
		base.OnHoverEnd();
	}
	
	public override void DoUpdateButtonState()
	{	
		// A full refresh happens only when GodMode changes; visibility follows IsHidden on every
		// call.
		if(this.lastGodState != UserPreferences.Instance.GodMode)
		{
			this.lastGodState = UserPreferences.Instance.GodMode;
			UpdateDatabaseValues();
		}
		
		gameObject.SetActive(!IsHidden);
		
		base.DoUpdateButtonState();
	}
	
	public override void InitializeButtonState()
	{
		// Captures GodMode without refreshing, so the first DoUpdateButtonState refreshes only if
		// the preference has changed since then.
		lastGodState = UserPreferences.Instance.GodMode;
		gameObject.SetActive(!IsHidden);
		base.InitializeButtonState();
	}
	
}
