/*
 * At start, destroys either the standalone or the mobile water and sky objects. The mobile pair is
 * kept when the shader level is below 30, graphics memory is under 512, the device is mobile, or
 * low graphics is set.
 */
using UnityEngine;

/// <summary>
/// Choose the water that we are going to use
/// </summary>
/// \ingroup City
public class ChooseWater : MonoBehaviour 
{
	public GameObject 	standaloneWater;
	public GameObject 	mobileWater;
	public GameObject	standaloneSky;
	public GameObject	mobileSky;
		
	void Start () 
	{
		bool use_low_water = UnityEngine.SystemInfo.graphicsShaderLevel < 30
							|| UnityEngine.SystemInfo.graphicsMemorySize < 512
							|| Utils.IsMobileDevice 
							|| DeviceSettings.UseLowGraphics;
		
		use_low_water |= DeviceSettings.UseLowGraphics;

		if(use_low_water) 
		{
			DestroyObject(standaloneWater);
			DestroyObject(standaloneSky);
		}
		else 
		{
			DestroyObject(mobileWater);
			DestroyObject(mobileSky);
		}
	}
}
