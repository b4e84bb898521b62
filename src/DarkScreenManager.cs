/*
 * Fades a full-screen darkening layer in while other objects request a depth for it, and out when
 * none do. Requests arrive through DarkScreenDepth during Update. LateUpdate runs after every
 * Update of the frame: it keeps the smallest requested z, raises alpha toward startColor.a and
 * clears the request. Without a request, alpha falls, and a transparent layer is hidden and parked
 * at the GuiManager or the main camera.
 */
using System;
using UnityEngine;

public class DarkScreenManager : MonoBehaviour
{
	private bool setThisFrame;

	/// <summary>
	/// Starts at float.MaxValue so the first depth requested in a frame always wins the Mathf.Min
	/// below; LateUpdate resets it after use.
	/// </summary>
	private float zMax = 3.40282347E+38f;

	public float fadeRate = 0.1f;

	public Color startColor = Color.black;

	public bool persistent = true;

	private static DarkScreenManager s_mgr;

	public static DarkScreenManager Instance
	{
		get
		{
			return DarkScreenManager.s_mgr;
		}
	}

	public float DarkScreenDepth
	{
		get
		{
			return this.zMax;
		}
		set
		{
			this.setThisFrame = true;
			// Several requests in one frame keep the nearest: 5 then 2 leaves 2.
			this.zMax = Mathf.Min(this.zMax, value);
		}
	}

	private void Start()
	{
		if (this.persistent)
		{
			UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		}
		DarkScreenManager.s_mgr = this;
		this.LateUpdate();
	}

	private void LateUpdate()
	{
		Color color = base.renderer.sharedMaterial.color;
		if (!this.setThisFrame)
		{
			if (color.a <= 0f)
			{
				base.renderer.enabled = false;
				GuiManager @static = GuiManager.Instance;
				if (@static != null)
				{
					base.gameObject.transform.position = @static.gameObject.transform.position;
				}
				else
				{
					base.gameObject.transform.position = Camera.mainCamera.transform.position;
				}
			}
			color.a = Mathf.Clamp01(color.a - this.fadeRate);
			base.renderer.sharedMaterial.color = color;
		}
		else
		{
			color.a = Mathf.Clamp(color.a + this.fadeRate, 0f, this.startColor.a);
			// Within 0.1 s of a level load the layer starts fully dark instead of ramping up.
			if (Time.timeSinceLevelLoad < 0.1f)
			{
				color.a = this.startColor.a;
			}
			base.renderer.sharedMaterial.color = color;
			base.renderer.enabled = true;
			Vector3 position = base.gameObject.transform.position;
			position.z = this.zMax;
			base.gameObject.transform.position = position;
			this.setThisFrame = false;
			this.zMax = 3.40282347E+38f;
		}
	}
}
