using UnityEngine;
using System;

/// <summary>
/// Logging, platform queries and small GameObject and vector helpers shared by the game's scripts.
/// The platform flags describe the build: a desktop standalone player (not mobile, not web, not
/// the editor).
/// </summary>
public static class Utils
{
	// Build target of this player.
	const bool c_mobileBuild = false;
	const bool c_webBuild = false;
	const bool c_editor = false;

	// Dates are stored as whole minutes since this moment.
	static readonly DateTime s_epoch = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	#region Logging
	public static void Log(string format, params object[] args)
	{
		Debug.Log(Format(format, args));
	}

	public static void LogError(string format, params object[] args)
	{
		Debug.LogError(Format(format, args));
	}

	/// <summary>
	/// Logs an error when the condition fails; execution goes on, so callers handle the failure
	/// themselves.
	/// </summary>
	public static void Assert(bool condition, string message)
	{
		if (!condition)
		{
			Debug.LogError("Assert failed: " + message);
		}
	}

	/// <summary>
	/// Without arguments the text is used as it is, so braces in plain messages are safe.
	/// </summary>
	static string Format(string format, object[] args)
	{
		if (args == null || args.Length == 0)
		{
			return format;
		}
		return string.Format(format, args);
	}
	#endregion

	#region Platform
	/// <summary>
	/// Phones and tablets, including a mobile build running elsewhere.
	/// </summary>
	public static bool IsMobileDevice { get { return c_mobileBuild; } }

	/// <summary>
	/// Running on actual mobile hardware.
	/// </summary>
	public static bool IsRealMobileDevice { get { return c_mobileBuild && !c_editor; } }

	public static bool IsWebDevice { get { return c_webBuild; } }

	public static bool IsUnityEditor { get { return c_editor; } }

	public static bool IsStandalone { get { return !c_mobileBuild && !c_webBuild && !c_editor; } }

	/// <summary>
	/// Older mobile hardware that can't afford the expensive effects.
	/// </summary>
	public static bool IsLegacyDevice { get { return false; } }

	public static bool IsMobileDisplay { get { return IsMobileDevice; } }

	/// <summary>
	/// A screen with at least 1024 pixels on one side.
	/// </summary>
	public static bool IsHDDisplay { get { return ScreenManager.IsHDDisplay; } }

	/// <summary>
	/// A square screen counts as landscape.
	/// </summary>
	public static bool IsLandscape { get { return Screen.width >= Screen.height; } }

	public static string ScreenSize { get { return Screen.width + "x" + Screen.height; } }
	#endregion

	#region Mouse
	/// <summary>
	/// True on the frame the left button goes down.
	/// </summary>
	public static bool IsMouseButtonDown()
	{
		return Input.GetMouseButtonDown(0);
	}

	/// <summary>
	/// True while the left button is held.
	/// </summary>
	public static bool IsMousePressed()
	{
		return Input.GetMouseButton(0);
	}

	/// <summary>
	/// True on the frame the left button comes up.
	/// </summary>
	public static bool IsMouseButtonReleased()
	{
		return Input.GetMouseButtonUp(0);
	}

	/// <summary>
	/// The position lies inside the screen.
	/// </summary>
	public static bool IsMousePositionValid(Vector3 position)
	{
		return position.x >= 0 && position.y >= 0 && position.x < Screen.width && position.y < Screen.height;
	}
	#endregion

	#region Objects
	public static GameObject InstantiateAsChild(GameObject prefab, Vector3 localPosition, GameObject parent)
	{
		return InstantiateAsChild(prefab, localPosition, parent, false);
	}

	/// <summary>
	/// Creates a copy of the prefab under parent at localPosition. Parenting keeps the copy's world
	/// rotation and scale; with keepPrefabTransform the prefab's local rotation and scale are put
	/// back under the new parent. Returns null when there is no prefab.
	/// </summary>
	public static GameObject InstantiateAsChild(GameObject prefab, Vector3 localPosition, GameObject parent, bool keepPrefabTransform)
	{
		if (prefab == null)
		{
			return null;
		}
		GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
		if (go == null)
		{
			return null;
		}
		if (parent != null)
		{
			go.transform.parent = parent.transform;
		}
		go.transform.localPosition = localPosition;
		if (keepPrefabTransform)
		{
			go.transform.localRotation = prefab.transform.localRotation;
			go.transform.localScale = prefab.transform.localScale;
		}
		return go;
	}

	/// <summary>
	/// Sets the alpha of the main colour of the object's renderers (and its children's).
	/// </summary>
	public static void SetAlphaColor(GameObject go, float alpha, bool includeChildren = true)
	{
		if (go == null)
		{
			return;
		}
		Renderer[] renderers = includeChildren ? go.GetComponentsInChildren<Renderer>() : go.GetComponents<Renderer>();
		foreach (Renderer r in renderers)
		{
			foreach (Material m in r.materials)
			{
				Color c = m.color;
				c.a = alpha;
				m.color = c;
			}
		}
	}

	/// <summary>
	/// Activates or deactivates the object, and with recursive every object below it.
	/// </summary>
	public static void SetObjectActive(GameObject go, bool active, bool recursive)
	{
		if (go == null)
		{
			return;
		}
		if (recursive)
		{
			foreach (Transform child in go.transform)
			{
				SetObjectActive(child.gameObject, active, true);
			}
		}
		go.SetActive(active);
	}

	public static void DestroyObject(ref GameObject go)
	{
		if (go != null)
		{
			UnityEngine.Object.Destroy(go);
		}
		go = null;
	}

	/// <summary>
	/// The parent's object, or null at the top of the hierarchy.
	/// </summary>
	public static GameObject FindParentObject(GameObject go)
	{
		if (go == null || go.transform.parent == null)
		{
			return null;
		}
		return go.transform.parent.gameObject;
	}

	/// <summary>
	/// The topmost object above go (go itself when it has no parent).
	/// </summary>
	public static GameObject FindRootParentObject(GameObject go)
	{
		return go.transform.root.gameObject;
	}

	/// <summary>
	/// The names from the root down to the object, e.g. "UI/Dialog/OkButton".
	/// </summary>
	public static string GameObjectPath(GameObject go)
	{
		if (go == null)
		{
			return "null";
		}
		string path = go.name;
		for (Transform t = go.transform.parent; t != null; t = t.parent)
		{
			path = t.name + "/" + path;
		}
		return path;
	}
	#endregion

	#region Math
	public static Vector3 AnimateToPoint(Vector3 current, Vector3 destination, float rate)
	{
		Vector3 next;
		AnimateToPoint(current, destination, rate, out next);
		return next;
	}

	/// <summary>
	/// One frame's step toward destination: rate times the remaining distance per second while far
	/// away, at least rate units per second, landing exactly on the destination. Returns true while
	/// still moving.
	/// </summary>
	public static bool AnimateToPoint(Vector3 current, Vector3 destination, float rate, out Vector3 next)
	{
		Vector3 delta = destination - current;
		float distance = delta.magnitude;
		float step = rate * Time.deltaTime * Mathf.Max(distance, 1f);
		if (distance <= step || distance <= 0f)
		{
			next = destination;
			return false;
		}
		next = current + delta * (step / distance);
		return true;
	}

	/// <summary>
	/// Seconds to go from a to b at speed units per second.
	/// </summary>
	public static float TimeToTravel(Vector3 a, Vector3 b, float speed)
	{
		return Vector3.Distance(a, b) / speed;
	}

	/// <summary>
	/// Picks an index at random, each with a chance proportional to its weight. Returns 0 when no
	/// weight is positive.
	/// </summary>
	public static int GetProbabilityIndex(int[] weights)
	{
		int total = 0;
		foreach (int w in weights)
		{
			total += Mathf.Max(w, 0);
		}
		if (total <= 0)
		{
			return 0;
		}
		int pick = UnityEngine.Random.Range(0, total);
		for (int i = 0; i < weights.Length; i++)
		{
			pick -= Mathf.Max(weights[i], 0);
			if (pick < 0)
			{
				return i;
			}
		}
		return weights.Length - 1;
	}

	/// <summary>
	/// The current time (UTC) in whole minutes since 1 January 2000.
	/// </summary>
	public static int DateToInt()
	{
		return (int)((DateTime.UtcNow - s_epoch).TotalMinutes);
	}

	public static DateTime IntToDateTime(int minutes)
	{
		return s_epoch.AddMinutes(minutes);
	}

	/// <summary>
	/// Groups the digits by thousands, e.g. 1234567 with "," gives "1,234,567".
	/// </summary>
	public static string FormatValue(int value, string separator)
	{
		string digits = Math.Abs((long)value).ToString();
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		for (int i = 0; i < digits.Length; i++)
		{
			if (i > 0 && (digits.Length - i) % 3 == 0)
			{
				sb.Append(separator);
			}
			sb.Append(digits[i]);
		}
		return (value < 0 ? "-" : "") + sb.ToString();
	}
	#endregion
}
