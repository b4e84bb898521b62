/*
 * Lets its camera render only when something has marked it dirty. SetDirty re-enables the camera;
 * after one dirty pass through OnPreCull and OnPostRender both flags clear, and the next OnPreCull
 * disables the camera, so the texture keeps its last image.
 */
using UnityEngine;

public class RenderTargetCameraControl : MonoBehaviour {

    bool isDirty = true;
    bool DirtyRequest = false;
    public void SetDirty() {
        isDirty = true;
        if (camera) camera.enabled = true;
    }
    
    public int Mask() {
        return camera.cullingMask;
    }
    
    public bool IsDirty() {
        return isDirty || DirtyRequest;
    }
    
	// Use this for initialization
	void Start () {
        
	}
	
	void OnPreCull () {
        if (camera) 
            camera.enabled = isDirty || DirtyRequest;
        // Copying isDirty here lets OnPostRender tell whether a new SetDirty arrived during this
        // render.
        DirtyRequest = isDirty;
	}
	
    void OnPostRender() {
        // Flags stay set if they differ, giving another render.
        if (DirtyRequest == isDirty ) {        
            isDirty = false;        
            DirtyRequest = false;   
        }
    }
}
