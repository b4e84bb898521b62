/*
 * Moves its transform to one of several inspector-set positions, picked by the current
 * ScreenManager display style, in world or local space. Start places it once and records the style
 * in lastStyle. Update moves it again only when the reported style differs from that record, so a
 * position set by other code stays until the next style change.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("User Interfaces/Auto Position")]
public class AutoPosition : MonoBehaviour {

    public bool localPosition = false;
    
    public Vector3 landscapeHD = Vector3.zero;
    public Vector3 landscapeSD = Vector3.zero;
    public Vector3 portraitHD = Vector3.zero;
    public Vector3 portraitSD = Vector3.zero;
    public Vector3 landscape54 = Vector3.zero;
    public Vector3 landscape169 = Vector3.zero;
    public Vector3 landscape1610 = Vector3.zero;
    public Vector3 portrait54 = Vector3.zero;
    public Vector3 portrait169 = Vector3.zero;
    public Vector3 portrait1610 = Vector3.zero;
    
    public ScreenManager.DisplayStyle lastStyle = ScreenManager.DisplayStyle.None;

	/// <summary>
	/// Gets the position based on the current screen settings
	/// </summary>
	/// <returns>
	/// The position.
	/// </returns>
    public Vector3 GetPosition()
    {
        switch( ScreenManager.GetDisplayStyle )
        {
            // The 4:3 styles map to the HD fields and the 3:2 styles map to the SD fields.
            case ScreenManager.DisplayStyle.Landscape43: 		return landscapeHD;
            case ScreenManager.DisplayStyle.Portrait43: 		return portraitHD;
            case ScreenManager.DisplayStyle.Landscape32:		return landscapeSD;
            case ScreenManager.DisplayStyle.Portrait32: 		return portraitSD;
            case ScreenManager.DisplayStyle.Landscape54: 		return landscape54;
            case ScreenManager.DisplayStyle.Portrait54: 		return portrait54;
            case ScreenManager.DisplayStyle.Landscape169: 		return landscape169;
            case ScreenManager.DisplayStyle.Portrait169:		return portrait169;
            case ScreenManager.DisplayStyle.Landscape1610:		return landscape1610;
            case ScreenManager.DisplayStyle.Portrait1610:		return portrait1610;
            
            // Styles not listed, such as None, fall back to the Utils display flags, which choose
            // among the same four HD and SD fields.
            default:
                if( Utils.IsHDDisplay )
                {
                    if( Utils.IsLandscape )	{ return landscapeHD; }
                    else{					  return portraitHD; }
                }
                else
                {
                    if( Utils.IsLandscape ) { return landscapeSD; }
                    else{					  return portraitSD; }
                }
        }
    }

    public void SetPosition()
    {
        // When localPosition is set, the same vectors are applied as offsets from the parent;
        // otherwise they are world coordinates.
        if( localPosition ){ transform.localPosition = GetPosition(); }
        else{ transform.position = GetPosition(); }
        
        lastStyle = ScreenManager.GetDisplayStyle;
    }

    void Start()
    {
        SetPosition();
    }
    
    void Update()
    {
        // There is no force flag here, so only a change of style triggers repositioning.
        if( lastStyle == ScreenManager.GetDisplayStyle ){ return; }
        SetPosition();
    }

}
