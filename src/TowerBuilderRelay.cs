using UnityEngine;

/// <summary>
/// This is a way for a tower to hook input through a translation surface.
/// So...something else gets input not intended for it...and uses this redirector
/// to send that information onward.
/// </summary>
public class TowerBuilderRelay : GuiObject
{
    public override void OnInputRelease(bool releasedOverObject)
    {
        // Walks up the parents to the nearest TowerBuilder and passes the release to it, so taps
        // on child colliders act on the builder.
        for(GameObject go = Utils.FindParentObject(gameObject); 
            go != null; 
            go = Utils.FindParentObject(go))
            
        {
            if(go.GetComponent<TowerBuilder>() != null)
            {
                go.GetComponent<TowerBuilder>().OnInputRelease(releasedOverObject);
                return;
            }
        }

        // Only reached when no parent has a TowerBuilder.
        base.OnInputRelease(releasedOverObject);
    }
}
