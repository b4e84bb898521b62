/*
 * Sets the camera's orthographic size to a baseline times a multiplier chosen by the ScreenManager
 * display style, both in play mode and in the editor. Awake takes the baseline from the camera
 * while it is still zero and applies the size once. Update reapplies it only after the style
 * changes from lastStyle, or on every frame while forceUpdate is set.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("User Interfaces/Auto Ortho Size")]
public class AutoOrthoSize : MonoBehaviour {
    public float baselineSize = 0;
    
    public bool forceUpdate = false;
    
    public float landscape43 = 1.0f;
    public float landscape32 = 1.0f;
    public float portrait43 = 1.0f;
    public float portrait32 = 1.0f;
    
    public float landscape54 = 1.0f;
    public float portrait54 = 1.0f;
    public float landscape169 = 1.0f;
    public float portrait169 = 1.0f;
    public float landscape1610 = 1.0f;
    public float portrait1610 = 1.0f;
    
    public ScreenManager.DisplayStyle lastStyle = ScreenManager.DisplayStyle.None;

    public void SetSize()
    {
        // Styles with no case here, such as None, keep the multiplier at 1 and so use the baseline
        // unchanged.
        float multiplier = 1.0f;
        switch( ScreenManager.GetDisplayStyle )
        {
            case ScreenManager.DisplayStyle.Landscape43:
                multiplier = landscape43;
                break;
            
            case ScreenManager.DisplayStyle.Portrait43:
                multiplier = portrait43;
                break;
            
            case ScreenManager.DisplayStyle.Landscape32:
                multiplier = landscape32;
                break;
                
            case ScreenManager.DisplayStyle.Portrait32:
                multiplier = portrait32;
                break;

            case ScreenManager.DisplayStyle.Landscape54:
                multiplier = landscape54;
                break;

            case ScreenManager.DisplayStyle.Portrait54:
                multiplier = portrait54;
                break;

            case ScreenManager.DisplayStyle.Landscape169:
                multiplier = landscape169;
                break;

            case ScreenManager.DisplayStyle.Portrait169:
                multiplier = portrait169;
                break;

            case ScreenManager.DisplayStyle.Landscape1610:
                multiplier = landscape1610;
                break;

            case ScreenManager.DisplayStyle.Portrait1610:
                multiplier = portrait1610;
                break;

        }
        
        // For example, a baseline of 5 with landscape169 set to 1.2 gives an ortho size of 6.
        camera.orthographicSize = multiplier * baselineSize;
        lastStyle = ScreenManager.GetDisplayStyle;
    }

    void Awake()
    {
        // The baseline must be read before the first SetSize, since a zero baseline would collapse
        // the size to 0 for every style.
        if( baselineSize == 0 ){ baselineSize = camera.orthographicSize; }
        SetSize();
    }
    
    void Update()
    {
        if( lastStyle == ScreenManager.GetDisplayStyle && forceUpdate == false){ return; }
        SetSize();
    }
}
