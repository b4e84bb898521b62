/*
 * Groups small UI components. Two PushButton subclasses set up their own visibility in
 * InitializeButtonState and act in DoButtonAction. Three polling behaviours call
 * LocalizeText.RebuildText only when a watched value changes or is nonzero. A mesh component
 * reorders its triangles once at Start.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class ValidateStoreButton : PushButton {

    public GameObject[] normalList;
    public GameObject[] deactivateList;

    public override void InitializeButtonState () {
        bool validated = false;
        // Only items whose currency is IAP are checked, and validated ends up true if any of them
        // is validated.
        Store.Instance.EnumStoreItems(0x01, delegate(StoreItem item) {
            if(item.Currency != StoreItem.CurrencyType.IAP) return;
            validated |= item.Validated;
        });

        // With a validated IAP item the deactivateList objects are hidden, otherwise the
        // normalList objects are hidden; neither list is ever activated here.
        if(validated) {
            foreach( GameObject go in deactivateList) {
                go.SetActive(false);
            }
        }
        else {
            foreach( GameObject go in normalList) {
                go.SetActive(false);
            }
        }
        base.InitializeButtonState();
    }

    public override void DoButtonAction () {
        // Starts validation and closes the enclosing dialog before the base action runs.
        Store.Instance.ValidateStore();
        DialogController.CloseParentDialog(gameObject);
        base.DoButtonAction();
    }
}


public class WatchVideoButton : PushButton {

    public override void InitializeButtonState () {
        // Without an advertising instance or a ready video the button removes itself; destruction
        // takes effect later in the frame, so base initialisation still runs.
        if(Advertising.Instance == null || !Advertising.Instance.CanSupportFeature(Advertising.Feature.HasVideoReady)) {
            GameObject.DestroyObject(gameObject);
        }
        base.InitializeButtonState();
    }

    public override void DoButtonAction () {
        Advertising.Instance.OpenVideo();
        base.DoButtonAction();
    }
}

public class UpdateProfile : MonoBehaviour {

    private string profile = string.Empty;

	void Start () {
        profile = GameDatabase.Instance.CurrentUser;
	}
	
	void Update () {
	    // Checks every third frame. The cached profile is updated only when a LocalizeText exists,
	    // so without one the comparison keeps failing every third frame.
	    if(Time.frameCount % 3 == 0 && profile != GameDatabase.Instance.CurrentUser) {
            LocalizeText lText = GetComponent<LocalizeText>();
            if (lText != null) {
                lText.RebuildText();
                profile = GameDatabase.Instance.CurrentUser; 
            }
        }
	}
}

[AddComponentMenu("SelviRo/In-Game/Interface/Update Wave Counter")]
public class UpdateWaveCounter : MonoBehaviour {
	private LocalizeText lText;
	private int currentWave, maxWave;
	
	void UpdateCounter() {
		// Rebuilds only when either wave number changes; both start at 0, so the first call
		// rebuilds unless the controller also reports 0 for both.
		if(currentWave != EnemyController.Instance.currentWave || maxWave != EnemyController.Instance.maxWave) {
			currentWave = EnemyController.Instance.currentWave;
			maxWave = EnemyController.Instance.maxWave;
  	        lText.RebuildText();
		}
	}
	
	void Start()
	{
		lText = GetComponent( typeof( LocalizeText )) as LocalizeText;
		UpdateCounter();
		// In ComingStorm mode the text is switched to the WaveInf ID after the first rebuild.
		if(GameState.Instance.CurrentPlayMode == GameState.PlayMode.ComingStorm) {
			lText.SetTextID("WaveInf", null);
		}
	}
	
	void Update()
	{
		UpdateCounter();
	}
}

/// <summary>
/// Manage a wave timer widget
/// </summary>
public class UpdateWaveTimer : MonoBehaviour {
	private LocalizeText text;
	
	void Start()
	{
 	   text = GetComponent<LocalizeText>();
		// Calling Update here sets renderer visibility before the first frame.
		Update();
   }
	
	void Update()
	{
    	// Any nonzero countdown shows the text and rebuilds it every frame; zero hides it.
    	if(LevelState.Instance.WaveCountdown != 0) {
			gameObject.renderer.enabled = true;
			text.RebuildText();
		}
		else {
			gameObject.renderer.enabled = false;
		}
	}
}

/// <summary>
/// Re-orders the polygons of a mesh so they're in a more optimal order for drawing.
///
/// If a curved mesh passes behind one of it own faces we have to
/// make sure that we draw the nearest bit last.
/// </summary>

public class CoralSort : MonoBehaviour
{
	/// <summary>
	/// When true, each triangle's second and third indices swap as it is copied, reversing its
	/// winding.
	/// </summary>
	public bool flip = false;
	
	
	// Use this for initialization
	void Start () {
		Mesh mesh = null;
		if (GetComponent<MeshFilter>() != null)
			mesh = GetComponent<MeshFilter>().mesh;

		// The skinned shared mesh wins when both components exist; editing sharedMesh affects
		// every user of that asset, while MeshFilter.mesh is this object's own instance.
		if (GetComponent<SkinnedMeshRenderer>() !=null)
			mesh = GetComponent<SkinnedMeshRenderer>().sharedMesh;

		if (mesh == null) {
			Debug.LogError("There is no mesh to sort");
			return;
		}

		ArrayList list = new ArrayList();

		for (int i=0; i<mesh.triangles.Length; i+=3) {
			TriList add = new TriList();
			
			add.i1 = mesh.triangles[i];
			if (flip) {
				add.i2 = mesh.triangles[i+2];
				add.i3 = mesh.triangles[i+1];
			}
			else {
				add.i2 = mesh.triangles[i+1];
				add.i3 = mesh.triangles[i+2];
			}

			// Key is the centroid with y zeroed, so horizontal distance from the local Y axis;
			// vertices (3,5,0), (0,1,4), (0,0,-1) give centroid (1,2,1), key 1+0+1=2.
			Vector3 v = (mesh.vertices[add.i1] + mesh.vertices[add.i2] + mesh.vertices[add.i3]) / 3.0f;
			v.y *= 0.0f;

			add.dist = v.sqrMagnitude;
			list.Add(add);
			
		}
		
		// Ascending order, so triangles nearest the axis come first in the new index buffer.
		list.Sort(new TriList());
		
		
		int[] newTris = new int[mesh.triangles.Length];
		int jj = 0;
		
		// The list holds one entry per triangle, so jj ends at Length/3.
		for (int i = 0; i<mesh.triangles.Length; i+=3) {
			TriList add = list[jj++] as TriList;
			newTris[i] = add.i1;
			newTris[i+1] = add.i2;
			newTris[i+2] = add.i3;
		}
		
		mesh.triangles = newTris;		
	}
	
	
	
	
	//Distance to a tri is defined by mid point of the three vertices
	
	class TriList : IComparer {
		public int i1, i2, i3;
		public float dist;
		
		/// <summary>
		/// Returns only the sign of the difference; equal keys give 0.
		/// </summary>
		public int Compare (object o1, object o2)
		{
			TriList t1 = o1 as TriList;
			TriList t2 = o2 as TriList;
			float f = t1.dist-t2.dist;
			if (f>0) return 1;	// Swap
			if (f<0) return -1;
			return 0;		// Don't swap
		}

	}
}
