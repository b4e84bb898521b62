/*
 * Lazily loads one CCFont and one Texture2D per FontID slot from the build configuration's
 * prebuild/fonts entries and applies them to a GameObject: the texture goes on its renderer's
 * shared material and the font on its LocalizeText component. Start registers the singleton, keeps
 * it across scene loads and allocates empty caches, so Instance is null before Start runs.
 * ChangeSystemLanguage empties the caches so the next SetFont reloads them from the configuration.
 */
using UnityEngine;

public class FontMapper: MonoBehaviour 
{
	public enum FontID {
		Default = 0,
		/// <summary>
		/// bold shares value 0 with Default, so both names use the same cache slot and the enum has
		/// four distinct slots, 0 to 3.
		/// </summary>
		bold = Default,
		outline,
		outlinebevel,
		glow,
	}

	public CCFont[] fonts;
	public Texture2D[] textures;
	
	static FontMapper s_fm;
	
	public static FontMapper Instance { get { return s_fm; } }
	
	public void SetFont(GameObject obj, FontID font)
	{
		if (fonts[(int)font] == null)
		{
			Database fDB = BuildConfiguration.DB.GetSubDB ("prebuild/fonts");
			Database fontDB = fDB.GetSubDB (font.ToString());
			
			// Tried in order: the name under fonts/, then the bare configured name, then the
			// group-level defaultfont.
			fonts[(int)font] = Resources.Load ("fonts/"+fontDB.GetStringValue("font"), typeof(CCFont)) as CCFont;
			if (fonts[(int)font] == null)
				fonts[(int)font] = Resources.Load (fontDB.GetStringValue("font"), typeof(CCFont)) as CCFont;
			
			if (fonts[(int)font] == null)
				fonts[(int)font] = Resources.Load (fDB.GetStringValue("defaultfont"), typeof(CCFont)) as CCFont;
			
		}
		
		if (textures[(int)font] == null)
		{
			Database fDB = BuildConfiguration.DB.GetSubDB ("prebuild/fonts");
			Database fontDB = fDB.GetSubDB (font.ToString());
			
			textures[(int)font] = Resources.Load ("fonts/"+fontDB.GetStringValue("texture"), typeof(Texture2D)) as Texture2D;
			if (textures[(int)font] == null)
				textures[(int)font] = Resources.Load (fontDB.GetStringValue("texture"), typeof(Texture2D)) as Texture2D;
			
			if (textures[(int)font] == null)
				textures[(int)font] =  Resources.Load (fontDB.GetStringValue("defaulttexture"), typeof(Texture2D)) as Texture2D;
		}
		
		if (obj != null)
		{
			// sharedMaterial changes every object that uses this material, not only obj.
			obj.renderer.sharedMaterial.mainTexture = textures[(int)font];
		}
		LocalizeText localizeText = obj != null ? obj.GetComponent<LocalizeText>() : null;
		if(localizeText)
		{
			localizeText.Font = fonts[(int)font];
		}
	}

	public void ChangeSystemLanguage()
	{
		for (int i = 0; i < 4; i++)
		{
			fonts[i] = null;
			textures[i] = null;
		}
	}

	void Start()
	{
		s_fm = this;
		DontDestroyOnLoad(gameObject);
		textures = new Texture2D[4];
		fonts = new CCFont[4];
	}
}
