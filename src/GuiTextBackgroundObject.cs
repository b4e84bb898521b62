/*
 * Releasing on this background turns on the linked text entry's input, whether or not the release
 * was over it.
 */
using UnityEngine;

public class GuiTextBackgroundObject : GuiObject
{

    public GuiTextEntry text;

    public override void OnInputRelease(bool releasedOverObject)
    {
        if ( text != null )
            text.AcceptInput = true;
        base.OnInputRelease( releasedOverObject );
    }
}
