/*
 * Shows a RenderTexture on this object's material and hides the renderer every frame unless the
 * texture exists, has been created and forceDisable is off.
 */
using UnityEngine;

public class RenderTargetViewer : MonoBehaviour
{
	public RenderTexture texture = null;
	public int width = 0;
	public int height = 0;
	public bool forceDisable = false;

	public RenderTexture RenderTarget
	{
		get { return texture; }
		set
		{
			texture = value;
			renderer.material.mainTexture = texture;
		}
	}

	public void CreateRenderTexture()
	{
		// Unset sizes default to half the screen, capped at 1024 by 768, so a 1920 by 1080 screen
		// gives 960 by 540.
		if( width == 0)
			width = Mathf.Min(1024, Screen.width / 2);
		if( height == 0)
			height = Mathf.Min(768, Screen.height / 2);
		texture = new RenderTexture(width, height, 32);
		texture.Create();
		renderer.material.mainTexture = texture;
	}

	void Start()
	{
	}



	// Update is called once per frame
	void Update()
	{
		renderer.enabled = texture != null && texture.IsCreated() && forceDisable == false;
	}


}
