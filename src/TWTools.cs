/*
 * Static GameObject helpers: activation that can walk down a hierarchy, child creation that resets
 * the local transform and copies the parent's layer, and destruction that picks Destroy or
 * DestroyImmediate by play or editor state.
 */
using UnityEngine;

/// <summary>
/// Tools borrowed from Tasharen Tools.
/// </summary>
public static class TWTools 
{
    public static void SetActiveSelf (GameObject go, bool state) { go.SetActive(state); }

	static void Activate (Transform t)
	{
		SetActiveSelf(t.gameObject, true);
		// Stops as soon as any child is already active; only when every child is inactive does it
		// recurse into all of them.
		for (int i = 0, imax = t.GetChildCount(); i < imax; ++i) {
			Transform child = t.GetChild(i);
			if (child.gameObject.activeSelf) return;
		}
		for (int i = 0, imax = t.GetChildCount(); i < imax; ++i) {
			Transform child = t.GetChild(i);
			Activate(child);
		}
	}

	static void Deactivate (Transform t) { SetActiveSelf(t.gameObject, false); }

	public static void SetActive (GameObject go, bool state) {
		if (state) {
			Activate(go.transform);
		}
        else {
			Deactivate(go.transform);
		}
	}

	public static GameObject AddChild (GameObject parent)
	{
		GameObject go = new GameObject();

		if (parent != null) {
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	/// <summary>
	/// Same placement as the other overload, applied to a prefab instance; without a parent the
	/// instance keeps its prefab transform.
	/// </summary>
	public static GameObject AddChild (GameObject parent, GameObject prefab) {
        GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go != null && parent != null) {
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static void Destroy (Object obj) {
		if (obj != null) {
            // Outside play mode it falls back to DestroyImmediate.
            if (Application.isPlaying) Object.Destroy(obj);
			else Object.DestroyImmediate(obj);
		}
	}

	public static void DestroyImmediate (Object obj) {
		if (obj != null) {
            // Chooses by isEditor, so play mode inside the editor also destroys immediately.
            if (Application.isEditor) Object.DestroyImmediate(obj);
			else Object.Destroy(obj);
		}
	}
}
