/*
 * A four-step slider for visual quality. Its position is set from EnvironmentManager.VisualQuality
 * at start, and each change writes a quality back and relabels the description. Releasing the
 * slider snaps the handle after a short delay.
 */
using UnityEngine;

public class VisualEffectSliderBar : SliderBar
{

    public LocalizeText description;

    int QualityToInt()
    {
        // Quality values 1 to 4 become slider indices 0 to 3; PercentUpdate adds the 1 back.
        return (int)EnvironmentManager.VisualQuality - 1;

    }

    void Start()
    {
        if (EnvironmentManager.Instance != null)
            Percentage = GetPercentageSnap(QualityToInt() / 3.0f, 4);
    }

    void SnapVisuals()
    {
        Percentage = GetPercentageSnap(Percentage, 4);
    }


    public override void OnInputRelease(bool releasedOverObject)
    {
        GameState.Instance.AddEvent(0.1f, SnapVisuals);

        base.OnInputRelease(releasedOverObject);
    }

    public override void PercentUpdate(float update)
    {
        // Without an EnvironmentManager instance the quality is not written, so the label reflects
        // the current value.
        if (EnvironmentManager.Instance != null)
            EnvironmentManager.VisualQuality = (EnvironmentManager.CausticQuality)(GetPercentageIndex(update, 4) + 1);


        if (description != null)
        {
            // Any quality outside the four listed values leaves the description text unchanged.
            switch (EnvironmentManager.VisualQuality)
            {

                case EnvironmentManager.CausticQuality.Low:
                    {
                        description.SetTextID("vis_low");
                        break;
                    }

                case EnvironmentManager.CausticQuality.Medium:
                    {
                        description.SetTextID("vis_medium");
                        break;
                    }

                case EnvironmentManager.CausticQuality.High:
                    {
                        description.SetTextID("vis_high");
                        break;
                    }

                case EnvironmentManager.CausticQuality.Highest:
                    {
                        description.SetTextID("vis_highest");
                        break;
                    }
            }

        }

        base.PercentUpdate(update);
    }
}
