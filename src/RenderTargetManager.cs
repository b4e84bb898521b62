/*
 * Keeps one cached square RenderTexture per render target type and hands it out on request,
 * releasing all of them when the application loses focus. The first instance to wake becomes the
 * static Instance. A request returns the cached texture while its width still matches the size for
 * that type; otherwise a new one is built.
 */
using UnityEngine;

public class RenderTargetManager : MonoBehaviour 
{
	public enum RenderTargetType
	{
		Fullscreen,
		Store,
		Sideboard,
		HalfScreen,
		QuarterScreen,
	}
	
	/// <summary>
	/// Indexed by the enum's integer value, so it needs one slot per enum member.
	/// </summary>
	public RenderTexture[] rtTextures = new RenderTexture[5];
	
	public virtual Vector2 RenderTargetSize(RenderTargetType rt)
	{
		if ( rt == RenderTargetType.QuarterScreen || rt == RenderTargetType.Sideboard )
		{
			return new Vector2(256.0f, 256.0f);
		}
		else if ( rt == RenderTargetManager.RenderTargetType.HalfScreen || rt == RenderTargetManager.RenderTargetType.Store )
		{
			return new Vector2(512.0f, 512.0f);
		}
		else if ( rt == RenderTargetManager.RenderTargetType.Fullscreen)
		{
			return new Vector2(1024.0f, 1024.0f);
		}
		
		return new Vector2(256.0f, 256.0f);
	}
	
	private static RenderTargetManager s_mgr = null;
	public static RenderTargetManager Instance
	{
		get { return s_mgr; }
	}
	
	public virtual RenderTexture CreateRenderTarget(RenderTargetType rtType)
	{
		int idx = (int)rtType;
		Vector2 texSize = RenderTargetSize(rtType);
		
		// make sure size is power of 2
		texSize.x = Mathf.NextPowerOfTwo((int)texSize.x);
		texSize.y = Mathf.NextPowerOfTwo((int)texSize.y);
		
		// force to the same size
		texSize.x = Mathf.Max (texSize.x, texSize.y);
		texSize.y = texSize.x;
		
		// Only width is compared because both sides are equal after squaring, e.g. 256 by 512
		// becomes 512 by 512.
		if ( rtTextures[idx] != null && rtTextures[idx].width == (int)texSize.x )
		{
			return rtTextures[idx];
		}
		
		if ( rtTextures[idx] != null )
		{
			rtTextures[idx].Release();
		}
		
		rtTextures[idx] = new RenderTexture( (int)texSize.x,(int)texSize.y,32, RenderTextureFormat.ARGB32);
		
		if ( rtTextures[idx] != null )
		{
			rtTextures[idx].Create();
		}
		
		if (rtTextures[idx].IsCreated())
		{
			return rtTextures[idx];
		}
		
		// Null when Create did not succeed; callers assign the result straight to a camera target.
		return null;
	}

	void OnApplicationFocus( bool focus )
	{
		if ( ! focus )
		{
			// Attempt to release textures in case they exist
			for ( int i = 0; i < rtTextures.Length; ++i )
			{
				if ( rtTextures[i] != null )
				{
					rtTextures[i].Release();
					rtTextures[i] = null;
				}
			}
		}
	}
	
	void Awake( )
	{
		Utils.Log ("RenderTargetManager.Awake()");
		if ( s_mgr != null )
		{
			DestroyObject(this);
		}
		else
		{
			s_mgr = this;
		}
	}
}
