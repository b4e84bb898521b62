/*
 * Passes press and release input on this GUI object to the ReefBuildObject and, for releases, the
 * MetaGameCollectible on the same GameObject, before the base handlers run.
 */
using UnityEngine;

public class FishUIDispatch : GuiObject {

	public override void OnInputPress ()
	{
		ReefBuildObject rbo = GetComponent<ReefBuildObject>();
		if (rbo != null)
			rbo.OnInputPress();
		
		base.OnInputPress ();
	}
	
	public override void OnInputRelease (bool releasedOverObject)
	{
		MetaGameCollectible mgc = GetComponent<MetaGameCollectible>();
		if (mgc)
			mgc.OnInputRelease(releasedOverObject);
		
		ReefBuildObject rbo = GetComponent<ReefBuildObject>();
		if (rbo != null)
			rbo.OnInputRelease(releasedOverObject);
		
		base.OnInputRelease (releasedOverObject);
	}
}
