/*
 * Finds materials by name and caches them. While enabled, FindMaterial serves repeated names from
 * dynamicList and otherwise tries Resources.Load under several folders, caching only hits. While
 * disabled the dictionary is null and lookups fall back to a case-insensitive scan of
 * materialList. ResetDynamicMaterialList drops the cached loads, reseeds the dictionary from
 * materialList and asks Unity to free unreferenced assets.
 */
using System.Collections.Generic;
using UnityEngine;

public class MaterialManagement : MonoBehaviour
{
	public Material[] materialList;
	public Dictionary<string, Material> dynamicList = new Dictionary<string, Material>();
	
	/// <summary>
	/// The setter only takes effect while no instance is registered, but Awake overwrites the
	/// instance unconditionally.
	/// </summary>
	public static MaterialManagement Instance { get { return s_mgr; } 
		set 
		{
			if (s_mgr == null)
			{
				s_mgr = value;
			}
		}
	}
	
	private static MaterialManagement s_mgr;
	
	public int ManagedMaterials;
	public Material FindMaterial(string name)
	{
		if (dynamicList != null)
		{		
			Material mat = null;
			if (dynamicList.TryGetValue(name, out mat))
			{
				return mat;
			}
			
			Material mat1 = Resources.Load (name, typeof (Material)) as Material;
			// Misses are not cached, so a name that never loads repeats all five loads on every
			// call.
			if (mat1 == null)
				mat1 = Resources.Load ("achievements/"+name, typeof (Material)) as Material;
			if (mat1 == null)
				mat1 = Resources.Load ("objectives/"+name, typeof (Material)) as Material;

			if (mat1 == null)
				mat1 = Resources.Load ("metagame/"+name, typeof (Material)) as Material;

			if (mat1 == null)
				mat1 = Resources.Load ("materials/"+name, typeof (Material)) as Material;

			if (mat1 != null)
			{
				dynamicList.Add (name, mat1);
                ManagedMaterials = dynamicList.Count;
			}
			
			return mat1;
		}
		else if (materialList != null)
		{
			name = name.ToLower();
			foreach(Material mat in materialList)
			{
				if (mat == null)
					continue;
				if (mat.name.ToLower() == name)
				{
					return mat;
				}
			}
		}
		return null;
	}

    public void ResetDynamicMaterialList()
    {
        dynamicList = new Dictionary<string, Material>();
        for (int i = 0; i < materialList.Length; i++)
        {
            // Keys are the material names, matched case-sensitively in FindMaterial;
            // Dictionary.Add throws if two entries share a name.
            dynamicList.Add(materialList[i].name, materialList[i]);
        }
        ManagedMaterials = dynamicList.Count;
        Resources.UnloadUnusedAssets();
    }

    private void OnEnable()
    {
        dynamicList = new Dictionary<string, Material>();

    }

    private void OnDisable()
    {
        dynamicList = null;
        Resources.UnloadUnusedAssets();
    }
	void Awake()
	{
		s_mgr = this;
	}
	
}
