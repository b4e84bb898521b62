/*
 * Shows one metagame collectible as a HUD icon. SetIconData binds it to a collectable name, a save
 * key and empty and collected materials, and UpdateState shows whichever material matches the
 * controller's saved state. BeginCollection plays a fly-in on the anim object from the collected
 * item's screen position to the icon. IsOkToUpdate blocks material changes until the closing
 * callback.
 */
using UnityEngine;

public class MetaGameIcon : MonoBehaviour 
{
    public string collectedName = string.Empty;
    public string databaseName = string.Empty;
    public Material emptyImage;
    public Material collectedImage;
    public MultiStateAnimation anim;
    public bool IsOkToUpdate = true;

    //.................................................
	public void BeginCollection(MetaGameCollectible collect)
	{
		if (anim == null)
			return;
        Vector3 posA = collect.transform.position;
        // The collectible's world position is converted through the world camera's screen space
        // into the GUI camera's world space, keeping the icon's own depth.
        posA = CameraWorld.ActiveWorldCamera.camera.WorldToScreenPoint(posA);
        posA = GuiManager.Instance.camera.ScreenToWorldPoint(posA);
		Vector3 posB = anim.transform.position;
		posA.z = posB.z;
		anim.transform.position = posA;
		anim.renderer.material = collectedImage;

        anim.ResetAnimations();
        anim.IsRealtimeTimer = true;
		IsOkToUpdate = false;
		
		// The item shrinks to nothing while the icon swells from half size to four times. The move
		// starts at half of the first returned time, and the zoom back to normal size starts 0.3
		// before the accumulated time, so the steps overlap.
		var time = anim.AddAnimation(0, new MSA_Zoom(collect.gameObject, collect.transform.localScale, Vector3.zero, 0.25f));
		anim.AddAnimation(0, new MSA_Zoom(anim.gameObject, Vector3.one * 0.5f, Vector3.one * 4f, 0.25f));
        time += anim.AddAnimation(time / 2.0f, new MSA_Move(anim.gameObject, posA, posB, false, Utils.TimeToTravel(posA, posB, 70)));
		time += anim.AddAnimation(time - 0.3f, new MSA_Zoom(anim.gameObject, Vector3.one * 4f, Vector3.one, 0.25f));
        time += anim.AddAnimation(time, new MSA_Callback(new EventCallback(AnimationCallback), null));
        
		anim.gameObject.SetActive(true);
        anim.BeginAnimation();
	}

    //.................................................
    private void AnimationCallback(object data)
    {
        // Updates are re-enabled before refreshing so the collected material is applied now; then
        // the flying copy is hidden.
        IsOkToUpdate = true;
        UpdateState();
		anim.gameObject.SetActive(false);
    }

    //.................................................
    public bool IsCollected
    {
        get
        {
            // Either the icon's own save flag or any level's flag with the same name counts, but
            // the second check never counts names containing "star".
            return 
                MetaGameController.Instance.IsCollected(collectedName, databaseName) || 
                MetaGameController.Instance.IsItemCollected(collectedName);
        }
    }

    //.................................................
	public void UpdateState()
	{
        if (IsOkToUpdate == false)
            return;

        if (MetaGameController.Instance.IsCollected(collectedName, databaseName)
            || MetaGameController.Instance.IsItemCollected(collectedName))
        {
            renderer.material = collectedImage;
        }
        else
        {
            renderer.material = emptyImage;
        }
	}
	
    //.................................................
    public void DisableIcon()
    {
        if (anim != null)
        {
            anim.gameObject.SetActive(false);
        }
    }

    //.................................................
    public void SetIconData(string collectedName, string databaseName, Material emptyImage, Material collectedImage)
    {
        // Updates are re-enabled here, which also lifts a collection animation's material lock.
        this.IsOkToUpdate = true;
        
        this.collectedName = collectedName;
        this.databaseName = databaseName;
        
        this.emptyImage = emptyImage;
        this.collectedImage = collectedImage;
        UpdateState();
        
        if (anim != null)
        {
            anim.gameObject.SetActive(false);
        }
    }

    //.................................................
    private void Start()
    {
        IsOkToUpdate = true;
		UpdateState();
    }
}
