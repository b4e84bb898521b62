/*
 * Resolves prefab names to prefab GameObjects and instantiates them. A name dictionary seeded from
 * the inspector list serves as a cache. On a miss, the name is tried through configured paths and
 * Resources folders and cached when found, with a case-insensitive scan of the list as the last
 * resort. OnEnable rebuilds the cache and OnDisable drops it, after which the next lookup rebuilds
 * it.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrefabManagement : MonoBehaviour
{
	static PrefabManagement s_mgr = null;
	public GameObject[] prefabList;
	
	public int ManagedPrefabs = 0;
	
	// This is the list of dynamically loaded prefabs...
	public	Dictionary<string, GameObject>	dynamicList = new Dictionary<string, GameObject>();
	
	
	public static PrefabManagement Instance
	{
		get { return s_mgr; }
		// Assignments through this setter are ignored once a value is held, but Awake writes the
		// field directly, so the last instance to wake becomes the one returned.
		set
		{
			if(s_mgr == null)
			{
				s_mgr = value;
			}
		}
	}

	
	public GameObject FindPrefab(string name)
	{
		// Hack to reload the prefab list
		if( dynamicList == null )
		{
			ResetDynamicPrefabList();
		}
		
		if( dynamicList != null )
		{
			GameObject found = null;
			// Keys are the exact prefab names or names that an earlier call loaded, so this match
			// is case-sensitive.
			if( dynamicList.TryGetValue(name, out found) )
			{
				return found;
			}

			// Attempt to look up the resource name in the prebuild/ResourceManager/Prefabs table
			GameObject sdobj = null;
			Database sdb = BuildConfiguration.DB.GetSubDB ("prebuild/ResourceManager/Prefabs");
			if(sdb != null)
			{
				if( sdb.HasString( name ) )
				{
					sdobj = Resources.Load(sdb.GetStringValue(name, string.Empty), typeof(GameObject)) as GameObject;
				}

				// Tries folder0/name, then folder1/name and so on, stopping at the first
				// successful load or the first missing folder key.
				for(int i = 0; (sdobj == null) && sdb.HasString( "folder"+i ); ++i )
				{
					sdobj = Resources.Load(sdb.GetStringValue("folder"+i, string.Empty) + "/"+name, typeof(GameObject)) as GameObject;
				}
			}

			if( sdobj == null )
			{
				// Load it directly from 'name'
				sdobj = Resources.Load(name, typeof(GameObject)) as GameObject;
			}
			if( sdobj == null )
			{
				// Load it from the prefabs folder
				sdobj = Resources.Load("prefabs/"+name, typeof(GameObject)) as GameObject;
			}

			if( sdobj != null )
			{
				dynamicList.Add(name, sdobj);
				ManagedPrefabs = dynamicList.Count;
				return sdobj;
			}
		}
		
		
		if( prefabList == null )
		{
			return null;
		}
		
		
		// Reached when neither the cache nor any load succeeded; it lets a name with different
		// casing still match an inspector entry, and the first match wins.
		name = name.ToLower();
		foreach( GameObject obj in prefabList )
		{
			if( obj == null ) { continue; }
			
			if( obj.name.ToLower() == name )
			{
				return obj;
			}	
		}
		
		return null;
	}
	
	public void ResetDynamicMaterialList()
	{
		dynamicList = new Dictionary<string, GameObject>();
		for(int i = 0; i < prefabList.Length; ++i)
		{
			try
			{
				dynamicList.Add(prefabList[i].name, prefabList[i]);
			}
			catch
			{
				// Duplicate entries are ignored.
			}
		}
		ManagedPrefabs = dynamicList.Count;
		
		// Release assets that are no longer referenced
		Resources.UnloadUnusedAssets();
	}
	
	public void ResetDynamicPrefabList()
	{
		dynamicList = new Dictionary<string, GameObject>();
		// prefabList must be non-null here. Add throws on a repeated name, so the first prefab
		// with a given name is the one kept.
		for(int i = 0; i < prefabList.Length; ++i)
		{
			try
			{
				dynamicList.Add(prefabList[i].name, prefabList[i]);
			}
			catch
			{
				// Duplicate entries are ignored.
			}
		}
		ManagedPrefabs = dynamicList.Count;
		
		// Release assets that are no longer referenced
		Resources.UnloadUnusedAssets();
	}
	
	
	void OnEnable() {
		ResetDynamicPrefabList();
	}
	
	void OnDisable() {
		dynamicList = null;
		Resources.UnloadUnusedAssets();
	}
	
	public GameObject InstantiateAsChild(string name, Vector3 pos, GameObject parent)
	{
		GameObject obj = FindPrefab(name);
		if( obj == null )
		{
			return null;
		}
		
		// The prefab's own rotation becomes the local rotation relative to the parent.
		return InstantiateAsChild(name, pos, obj.transform.rotation, parent);
	}

	public GameObject Instantiate(string name, Vector3 pos)
	{
		GameObject obj = FindPrefab(name);
		if( obj == null )
		{
			return null;
		}
		
		return Object.Instantiate(obj, pos, obj.transform.rotation)  as GameObject;
	}
	
	public GameObject Instantiate(string name, Vector3 pos, Quaternion rotation)
	{
		GameObject obj = FindPrefab(name);
		if( obj == null )
		{
			return null;
		}
		
		return Object.Instantiate(obj, pos, rotation)  as GameObject;
	}

	public GameObject InstantiateAsChild(string name, Vector3 localPos, Quaternion localRotation, GameObject parent)
	{
		// The object is created at the origin, then parented and given local coordinates; parent
		// must be non-null.
		GameObject obj = Instantiate( name, Vector3.zero, Quaternion.identity) as GameObject;
		if( obj == null )
		{
			return null;
		}
		
		obj.transform.parent = parent.transform;
		obj.transform.localPosition = localPos;
		obj.transform.localRotation = localRotation;
		
		return obj as GameObject;
	}
	
	void Awake()
	{
		s_mgr = this;
	}
}
