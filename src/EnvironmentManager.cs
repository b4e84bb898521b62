using UnityEngine;

/// <summary>
/// Manages the effects of enviromental conditions such as hue, turbidity, caustics...etc.
/// </summary>
/// <remarks>
///	This class is essentially a global parameter node for the entire game environment. It modifies global settings
///	based on game objects it registers with. 
/// </remarks>
public class EnvironmentManager : MonoBehaviour {
	/// <summary>
	/// Provides the quality parameters we can use for Caustics.
	/// </summary>
	public enum CausticQuality {
		None = 0,	/// No caustics
		Low,		/// Caustic calculations are done at the vertex level. Considered to be the fastest method.
		Medium,		/// The Caustics are calculated on a map object.
		High,		/// Same as Medium High but we also modulate the amount based on depth.
		Highest		/// This tries to utilize a caustic animation for a rich visual effect.
	};
	
	/// <summary>
	/// This is to provide the different types of clarity of the water. These are tied to geographical regions.
	/// </summary>
	public enum WaterClarity
	{
		None = 0,
		Clear,		/// Crystal clear blue ocean.
		Turbidity,	/// We had to come up with a better term for "Not so clear"...
		Hazy,		/// This triggers an exponential change in height fog.
		Murky,		/// Totally Murky, this triggers an exponential change in height fog.
	}
	
	// Keep the manager as a tight singleton
	private static EnvironmentManager s_env;
	
	/// <summary>
	/// This is a static caustics map that is used to modulate our reflectance across the scene.
	/// </summary>
	public Texture2D causticMap;
	public Shader lowCausticShader;
	public Shader mediumCausticShader;
	public Shader mediumCausticShaderStandalone;
	public Shader highCausticShader;
	public Shader highCausticShaderStandalone;
	public Shader lowTransCausticShader;
	public Shader mediumTransCausticShader;
	public Shader highTransCausticShader;
	
	/// <summary>
	/// Use this to control the clarity of the water fog.
	/// </summary>
	public WaterClarity clarity = WaterClarity.Clear;

	/// <summary>
	/// Use this to control the global level of caustics shown.
	/// </summary>
	public CausticQuality caustics = CausticQuality.High;

	/// <summary>
	/// This parameter tells us how deep the current scene is. The higher the deeper the water is.
	/// </summary>
	public float sceneDepth = 33.0f;
	public float originalSceneDepth = 33.0f;

	/// <summary>
	/// This indicates the default frame rate it takes to go through the list of caustic frames. If you want
	/// to make the caustic move faster or slower through the array, this is the variable you would modify.
	/// </summary>
	public float fps = 30.0f;
	
	/// <summary>
	/// This is the collection of material/shader objects that need to be updated.
	/// If this is null nothing is made.
	/// </summary>
	public Material[] materialUpdateList;

	/// <summary>
	/// This is the collection of material/shader objects that need to be transparent.
	/// </summary>
	public Material[] materialTransUpdateList;
	
	/// <summary>
	/// The current direction of the scene in terms of currents.
	/// </summary>
	public GameObject waterParticles;
	public Vector3 currentDirection = Vector3.zero;
	
	/// <summary>
	/// This is the scene light used to dictate enviromental effects such as depth attenuation.
	/// </summary>
	public Light sceneLight;
	
	/// <summary>
	/// This collection will provide the frame list for playback.
	/// </summary>
	FrameList[] frameList;
	InterpColorArray fogColorArray;
	InterpColorArray lightColorArray;
	InterpColorArray ambientColorArray;
	InterpFloatArray attenuationArray;
	InterpFloatArray lightIntensityArray;
	
	/// <summary>
	/// Gets the instance of the environment manager.
	/// </summary>
	public static EnvironmentManager Instance
	{
		get { return s_env; }
	}

	public Color TextureAnimationBlendColor
	{
		get { return Color.white; }
	}

	public Vector3 CurrentDirection
	{
		get { return currentDirection; }
	}
	
	/// <summary>
	/// Gets/Sets the visual quality of the application.
	/// </summary>
	public static CausticQuality VisualQuality
	{
		set
		{
			// Saved first, so the choice persists even when no manager exists yet.
			PlayerPrefs.SetInt("VisQual", (int)value);
			
			if(s_env != null)
			{
				s_env.caustics = value;
			}
		}
		get
		{
			// Default is Highest, High on mobile and Low on weak hardware; a saved PlayerPrefs
			// value takes priority over the Config value, and that in turn over this default.
			CausticQuality defaultQual = CausticQuality.Highest;
			
			if(Utils.IsMobileDevice)
				defaultQual = CausticQuality.High;
			
			// Better safe than sorry here...
			if(SystemInfo.graphicsShaderLevel < 30 || SystemInfo.graphicsMemorySize < 512)
				defaultQual = CausticQuality.Low;
			
			return (CausticQuality)PlayerPrefs.GetInt("VisQual",
				Config.GetInt("CausticQuality", (int)defaultQual).Value);
		}
	}
	
	/// <summary>
	/// Returns the current level of water clarity.
	/// </summary>
	public WaterClarity Clarity
	{
		get { return clarity; }
	}
	
	/// <summary>
	/// Returns the type of shader we should use based on things like mobile device and quality...etc.
	/// </summary>
	public Shader CausticShader
	{
		get
		{
			if(caustics == CausticQuality.High || caustics == CausticQuality.Highest)
			{
				if(Utils.IsRealMobileDevice)
					return highCausticShader;
				else
					return highCausticShaderStandalone;
			}
			else if(caustics == CausticQuality.Medium)
			{
				if(Utils.IsRealMobileDevice)
					return mediumCausticShader;
				else
					return mediumCausticShaderStandalone;
			}
			
			return lowCausticShader;
		}
	}
	
	public Shader CausticTransparentShader
	{
		get
		{
			if(caustics == CausticQuality.High || caustics == CausticQuality.Highest)
			{
				return highTransCausticShader;
			}
			else if(caustics == CausticQuality.Medium)
			{
				return mediumTransCausticShader;
			}
			return lowTransCausticShader;
		}
	}
	
	/// <summary>
	/// Updates the scene lighting based on the <see cref="sceneDepth"/> value.
	/// </summary>
	void UpdateSceneLight()
	{
		if(sceneLight != null)
		{
			float adjust = 0;
			// Depth is normalised over 0..250, so a sceneDepth of 125 samples the gradients at 0.5
			// and anything past 250 reads as the deepest colour.
			float depth = Mathf.Clamp(sceneDepth, 0, 250) / 250;
			
			if(caustics == CausticQuality.Medium)
				adjust = -0.15f;
			
			sceneLight.color = lightColorArray.GetValue(depth);
			sceneLight.intensity = lightIntensityArray.GetValue(depth) + adjust;
			// The 0.1 offset means shadows never reach full strength; at depth 0 the strength is
			// already 0.9, and they vanish at sceneDepth 225 (0.9 normalised).
			sceneLight.shadowStrength = Mathf.Lerp(1f, 0f, depth + 0.1f);
		}
	}

	/// <summary>
	/// Updates the quality of the materials based on user caustic settings.
	/// </summary>
	void UpdateMaterials()
	{
		if(materialUpdateList == null)
			return;
		
		// We don't need to do anything if the material iteration is equal...
		if(lastQuality == caustics)
			return;

		// Without a caustic map every level but Low is forced down to Medium, which in turn
		// changes what CausticShader returns.
		if(causticMap == null && caustics != CausticQuality.Low)
			caustics = CausticQuality.Medium;
		
		// Update materials...
		foreach(Material mat in materialUpdateList)
		{
			if(mat == null)
			{
				continue;
			}
			
			mat.shader = CausticShader;
			
			if(causticMap != null)
			{
				mat.SetTexture("_Caustic", causticMap);
			}
		}
		// And now transparent...
		foreach(Material mat in materialTransUpdateList)
		{
			if(mat == null)
			{
				continue;
			}
			
			mat.shader = CausticTransparentShader;
			
			if(causticMap != null)
			{
				mat.SetTexture("_Caustic", causticMap);
			}
		}
		// Update our lighting ... caustic modulation has new properties for attenuation
		UpdateSceneLight();
		
		// Recorded after the possible downgrade, so a forced Medium is not redone every frame.
		lastQuality = caustics;
	}
	
	/// <summary>
	/// Builds the frame list based on a givin number of frames. This will normally run 
	/// when the <see cref="EnvironmentManager"/> is first started.
	/// </summary>
	/// <param name="frames">The total number of frames</param>
	void BuildFrameList(int frames)
	{
		// A simple algorithm to interpolate a rainbow of values and 
		// store it in a lookup table.
		
		frameList = new FrameList[frames];
		// With fps 30 the list has 120 frames and step is 0.825, so each colour channel crosses
		// over in one or two frames.
		float step = 99.0f / frames;
		
		Color currentColor = new Color(1, 0, 0, 0);
		// rgbState cycles 0, 1, 2, moving weight from r to g, g to b, then b to alpha, and back to
		// r; overshoot past 1 carries into the next channel.
		int rgbState = 0;
		
		Vector2 animPos = Vector2.zero;				// For frame extraction
		// Each cell is 1/8 of the texture, so cell x maps to a UV offset of x * 0.125.
		float texDivX = 0.125f;						// For uv extraction
		float texPickX = 0;
		
		
		// For purity, we should have a height of 8
		texDivX = 0.125f;
		
		// Step through the frame range and create our frame list...
		for(int i = 0; i < frames; i ++)
		{
			if(rgbState == 0)
			{
				currentColor.r = Mathf.Clamp01(currentColor.r - step);
				currentColor.g += step;
				
				if(currentColor.g > 1.0f)
				{
					currentColor.b = currentColor.g - 1.0f;
					currentColor.g = 1.0f - currentColor.b;
					rgbState = 1;
				}	
			}
			else if(rgbState == 1)
			{
				currentColor.g = Mathf.Clamp01(currentColor.g - step);
				currentColor.b += step;
				
				if(currentColor.b > 1.0f)
				{
					currentColor.a = currentColor.b - 1.0f;
					currentColor.b = 1.0f - currentColor.a;
					rgbState = 2;
				}
			}
			else if(rgbState == 2)
			{
				currentColor.b = Mathf.Clamp01(currentColor.b - step);
				currentColor.a += step;
				
				if(currentColor.a > 1.0f)
				{
					currentColor.g = currentColor.a - 1.0f;
					currentColor.r = 1.0f - currentColor.g;
					currentColor.a = 0.0f;
					rgbState = 0;
					
					// We found a row...
					animPos.x ++;
					
					if(animPos.x >= 8.0f)
					{
						animPos.x = 0;
						animPos.y ++;
						
						if(animPos.y >= 8.0f)
						{
							animPos.y = 0;
						}
					}
				}
			}
			
			// The last frame is forced back to cell 0,0 so the loop restarts on the first cell.
			if(i == frameList.Length - 1)
			{
				animPos.x = 0.0f;
				animPos.y = 0.0f;
			}
			
			// Create the texture pointer...
			frameList[i] = new FrameList((animPos.x * texDivX) + texPickX, (animPos.y * texDivX) + texPickX, currentColor);
		}
	}
	
	/// <summary>
	/// Updates the <see cref="Fog"/> settings based on water clarity and depth settings.
	/// </summary>
	void UpdateWaterSettings()
	{
		// Only recomputes when depth changes; lastDepth starts at float.MaxValue so the first call
		// always runs. lastClarity is never assigned here, so clarity changes alone do not trigger
		// an update.
		if(clarity == lastClarity && lastDepth == sceneDepth)
			return;
		
		clarity = Clarity;
		lastDepth = sceneDepth;
		float sceneSetting = Mathf.Clamp(sceneDepth, 0, 250) / 250;
		
		Color c = fogColorArray.GetValue(sceneSetting);
		RenderSettings.fog = true;
		RenderSettings.fogColor = c;
		// Defaults that apply when the clarity has no case below (None); Hazy and Murky keep them
		// but switch to exponential modes, which ignore start and end distance.
		RenderSettings.fogStartDistance = 50;
		RenderSettings.fogEndDistance = 100;
		RenderSettings.ambientLight = ambientColorArray.GetValue(sceneSetting);
		
		switch(clarity)
		{
		case WaterClarity.Turbidity:
			RenderSettings.fogStartDistance = 50;
			RenderSettings.fogEndDistance = 150;
			RenderSettings.fogMode = FogMode.Linear;
			break;
		case WaterClarity.Clear:
			RenderSettings.fogStartDistance = 75;
			RenderSettings.fogEndDistance = 150;
			RenderSettings.fogMode = FogMode.Linear;
			break;
		case WaterClarity.Hazy:
			RenderSettings.fogMode = FogMode.Exponential;
			break;
		case WaterClarity.Murky:
			RenderSettings.fogMode = FogMode.ExponentialSquared;
			break;
		}
		
		// Get our water details script and update particles
		if(waterParticles != null)
		{
			waterParticles.transform.LookAt(waterParticles.transform.position + currentDirection, Vector3.up);
		}

		Utils.Assert(sceneLight != null, "The environmental controller is not in control of the scene light.");
		UpdateSceneLight();
		
		if(blurEffect != null)
		{
			blurEffect.enabled = (caustics == CausticQuality.Highest && !Utils.IsLegacyDevice
				&& !Utils.IsMobileDevice);
		}

		if(Sunbeam.Instance)
		{
			// Ray distance goes from 100 at the surface to -10 at full depth; alpha stays at 1
			// until sceneSetting reaches 0.2 and then fades to 0.
			Sunbeam.Instance.rayDistance = Mathf.Lerp(100, -10, sceneSetting);
			Sunbeam.Instance.alphaMag = Mathf.Clamp01((1 - sceneSetting) * 1.25f);
		}
		
		// materialUpdateList is not null-checked here, unlike in UpdateMaterials.
		foreach(Material mat in materialUpdateList)
		{
			if(mat == null)
			{
				continue;
			}
			
			mat.SetFloat("DepthAttenuation", attenuationArray.GetValue(sceneSetting));
		}

		if(waterSurface != null)
		{
			var pos = Vector3.zero;
			// The surface stays at the depth captured in Start, even when a day-night cycle
			// changes sceneDepth.
			pos.y = originalSceneDepth;
			waterSurface.transform.position = pos;
		}
	}

	/// <summary>
	/// Takes 0..255 components and turns them into Unity's 0..1 colour range.
	/// </summary>
	Color ColorF(int R, int G, int B, int a = 255)
	{
		return new Color(R / 255.0f, G / 255.0f, B / 255.0f, a / 255.0f);
	}

	CausticQuality lastQuality;
	WaterClarity lastClarity;
	float lastDepth = float.MaxValue;
	
	DepthOfFieldScatter blurEffect;
	
	public GameObject waterSurface;
	
	void Start()
	{
		// Setup the singleton...
		s_env = this;
		// Captured before any script changes sceneDepth, so the water surface keeps the scene's
		// authored height.
		originalSceneDepth = sceneDepth;

		caustics = VisualQuality;
		
		// Build FrameList with desired frame count...
		BuildFrameList((int)(fps * 4.0f));
		
		// Six keys each for fog, light, ambient, attenuation and intensity, spread evenly over
		// normalised depths 0..1 from shallow to deep.
		Color[] fogc = new Color[6];
		
		if(lowCausticShader == null)
		{
			lowCausticShader = Shader.Find("Mobile/Diffuse");
		}

		{
			fogc[0] = ColorF(  119, 166, 255, 255);
			fogc[1] = ColorF(   64, 117, 231, 255);
			fogc[2] = ColorF(   38,  88, 197, 255);
			fogc[3] = ColorF(   16,  62, 159, 255);
			fogc[4] = ColorF(    0,  37, 107, 255);
			fogc[5] = ColorF(    0,  18,  56, 255);
		}

		fogColorArray = new InterpColorArray(fogc);
		
		Color[] lightc = new Color[6];

		{
			lightc[0] = ColorF( 255, 255, 255, 255);
			lightc[1] = ColorF( 139, 150, 225, 255);
			lightc[2] = ColorF( 107, 126, 200, 255);
			lightc[3] = ColorF(  75, 100, 175, 255);
			lightc[4] = ColorF(  65,  87, 150, 255);
			lightc[5] = ColorF(  50,  75, 100, 255);
		}

		lightColorArray = new InterpColorArray(lightc);
		
		Color[] ambc = new Color[6];

		{
			ambc[0] = ColorF(128, 128, 128, 255);
			ambc[1] = ColorF(75,  100, 110, 255);
			ambc[2] = ColorF(50,   75, 100, 255);
			ambc[3] = ColorF(30,   50,  75, 255);
			ambc[4] = ColorF(20,   35,  65, 255);
			ambc[5] = ColorF(15,   25,  50, 255);
		}

		float[] atten = new float[6];

		{
			atten[0] = 5.5f;
			atten[1] = 3.5f;
			atten[2] = 1.0f;
			atten[3] = 0.3f;
			atten[4] = 0.0f;
			atten[5] = 0.0f;
		}
		
		attenuationArray = new InterpFloatArray(atten);
		
		float[] lightIntensity = new float[6];

		{
			lightIntensity[0] = 0.8f;
			lightIntensity[1] = 0.7f;
			lightIntensity[2] = 0.6f;
			lightIntensity[3] = 0.5f;
			lightIntensity[4] = 0.4f;
			lightIntensity[5] = 0.3f;
		}

		lightIntensityArray = new InterpFloatArray(lightIntensity);
		
		ambientColorArray = new InterpColorArray(ambc);
		
		if(sceneLight == null)
		{
			// Falls back to the first directional light found when none is assigned.
			Light[] lights = (Light[])FindObjectsOfType(typeof(Light));
			
			if(lights != null)
			{
				foreach(Light l in lights)
				{
					if(l.type != LightType.Directional)
						continue;
					
					sceneLight = l;
					break;
				}
			}
		}
		
		blurEffect = FindObjectOfType(typeof(DepthOfFieldScatter)) as DepthOfFieldScatter;
		UpdateWaterSettings();
	}
	
	void Update()
	{
		// Update our water direction stuff...
		if(waterParticles != null)
		{
			waterParticles.transform.LookAt(waterParticles.transform.position + currentDirection, Vector3.up);
		}

		UpdateMaterials();
		UpdateWaterSettings();
		
		// Do texture animation stuff...
		int frameIndex = (int)(Time.timeSinceLevelLoad * fps) % frameList.Length;
		
		foreach(Material mat in materialUpdateList)
		{
			if(mat == null) continue;
			mat.color = frameList[frameIndex].c;
			mat.SetFloat("_X", frameList[frameIndex].x);
			mat.SetFloat("_Y", frameList[frameIndex].y);
		}
	}
	
	public int frameIndex = 0;
}
