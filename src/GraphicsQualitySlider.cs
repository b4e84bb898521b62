/*
 * Links a slider to Unity's quality levels. Start reads how many levels exist and places the
 * slider at the current one. While the slider is dragged, PercentUpdate stores the picked index
 * under "GQ2" and updates the description text. On release, SnapVisuals runs after a 0.1 second
 * delay to apply the level and snap the slider to it.
 */
using UnityEngine;

/// <summary>
/// Provides varying graphics quality presets that can be associated with a sliderbar.
/// </summary>
/// <seealso cref="SliderBar"/>
public class GraphicsQualitySlider : SliderBar 
{
	public int MaxQuality = 6;
	public LocalizeText description;

	void Start()
	{
		MaxQuality = QualitySettings.names.Length - 1;
		Percentage = IndexToPercentage(QualitySettings.GetQualityLevel(), MaxQuality);
	}

	void SnapVisuals()
	{
		// GetPercentageIndex is given the number of levels, while IndexToPercentage is given the
		// highest index.
		int index = GetPercentageIndex(Percentage, MaxQuality + 1);
		QualitySettings.SetQualityLevel(index);

		if(scrollArea != null) {
			scrollArea.IsVirtualWindowDirty = true;
		}

		// Use this for accuracy...
		Percentage = IndexToPercentage(index, MaxQuality);
	}

	public override void OnInputRelease(bool releasedOverObject)
	{
		GameState.Instance.AddEvent(0.1f, SnapVisuals);
		
		base.OnInputRelease(releasedOverObject);
	}

	public override void PercentUpdate(float update)
	{
		int index = GetPercentageIndex(update, MaxQuality + 1);
		PlayerPrefs.SetInt("GQ2", index);

		// Only indices 0 to 5 change the text. Any other index keeps the previous description.
		switch (index)
		{
		case 0:
			description.SetTextID("GQ_Fastest", null);
			break;
		case 1:
			description.SetTextID("GQ_Fast", null);
			break;
		case 2:
			description.SetTextID("GQ_simple", null);
			break;
		case 3:
			description.SetTextID("GQ_good", null);
			break;
		case 4:
			description.SetTextID("GQ_beautiful", null);
			break;
		case 5:
			description.SetTextID("GQ_fantastic", null);
			break;
		}

		base.PercentUpdate(update);
	}
}
