/*
 * Renders chosen layers through a dedicated camera into an off-screen texture shown on this
 * object's material. SetupRenderTarget sizes the texture to a power of two covering the screen,
 * builds or reuses the camera with its RenderTargetCameraControl, and moves the masked layers from
 * the main camera to it. Update rebuilds on screen-size changes and marks the camera dirty when
 * the texture was lost or a manual redraw is requested.
 */
using UnityEngine;

public class RenderTarget : MonoBehaviour {

    public RenderTexture target;
    public int width;
    public int height;
    public int screenWidth;
    public int screenHeight;
    public GameObject cameraObj;
    public RenderTargetCameraControl controller;
    public Camera targetCamera;
    public Material material;
    
    public int mask = -1;
    
    private static RenderTarget s_renderer = null;
    
    /// <summary>
    /// Looks up the scene's instance once and reuses it while it exists.
    /// </summary>
    public static RenderTarget Instance { get {
        if (s_renderer)
            return s_renderer;
        s_renderer = FindObjectOfType(typeof(RenderTarget)) as RenderTarget;
        return s_renderer;
    }}
    
    public void SetDirty() {
        controller.SetDirty();
    }
    
    public bool ManualDirtyCamera = false;
    public int Mask {
        get {
            return mask;
        }
        set {
            mask = value;
        }
    }
    public void SetupRenderTarget( int cullMask = -1 ) {
        screenWidth = Screen.width;
        screenHeight = Screen.height;                
        mask = cullMask;
        width = 2;
        height = 2;
        // Doubling from 2 gives the smallest power of two covering the screen, up to 4096: a
        // 1136x640 screen gets a 2048x1024 texture.
        while( width < Screen.width && width < 4096)
            width<<=1;
        while( height < Screen.height && height < 4096)
            height<<=1;            
        
        Debug.Log("Creating a render target " + width + "x" + height + " to handle " + Screen.width + "x" + Screen.height );
        // The old texture is detached from the camera before release, so the camera never renders
        // into a destroyed texture.
        if (target) {
            if (targetCamera)
                targetCamera.targetTexture = null;
            target.Release();
            Destroy(target);
        }
        target = new RenderTexture(width, height, 24, RenderTextureFormat.ARGB32 );
        if (!target)
            return;
        target.isCubemap = false;
        target.isPowerOfTwo = true;
        target.useMipMap = false;
        target.wrapMode = UnityEngine.TextureWrapMode.Clamp;
        target.filterMode = UnityEngine.FilterMode.Point;            
        if (!target.Create() || !target.IsCreated()) {
            Debug.Log("Target creation failed");
            // When creation fails, the object is deactivated, leaving the camera and material
            // untouched.
            gameObject.active = false;   
            return;
        }                           
        if (!cameraObj)
            cameraObj = new GameObject();
        if (cameraObj) {
            // A Camera and a controller are added only when no camera is assigned.
            if (!targetCamera) {
				targetCamera = cameraObj.AddComponent(typeof(Camera)) as Camera;
				controller = cameraObj.AddComponent(typeof(RenderTargetCameraControl)) as RenderTargetCameraControl;
            }
            cameraObj.name = "Render Target Camera";
            if (targetCamera) {
                targetCamera.aspect = Camera.main.aspect;
                targetCamera.orthographic = Camera.main.orthographic;
                targetCamera.orthographicSize = 16.7f;
                targetCamera.transform.position = new Vector3( 0, 0, Camera.main.transform.position.z  );
                targetCamera.backgroundColor = Color.clear;
                // The viewport covers just the screen-sized corner of the larger texture:
                // 1136/2048 is about 0.55 of its width.
                targetCamera.rect = new Rect( 0, 0, (float) Screen.width/(float) width, (float)Screen.height/(float) height  );               
                targetCamera.targetTexture = target;
                targetCamera.cullingMask = mask;
                // Layers in the mask are removed from the main camera, so they appear only through
                // this texture; the default of -1 removes every layer.
                Camera.main.cullingMask &= ~mask;
                if (!material)
                    material = new Material( Shader.Find("Unlit/Unlit") );
                if (material) {
                    material.color = Color.white;
                    material.mainTexture = target;
                    // Scaling by the same ratios samples only the rendered corner, so the quad
                    // shows the screen image without the unused area.
                    material.mainTextureScale = new Vector2((float) Screen.width / (float) width, (float) Screen.height/(float) height);
                    material.mainTextureOffset = new Vector2(0, 0);
                    gameObject.renderer.material = material;                    
                }
            }
        }
        controller.SetDirty();
	}
    
    // Use this for initialization
	void Start () {
        SetupRenderTarget(mask);	        
	}
	
	// Update is called once per frame
	void Update () {        
	    if (screenHeight != Screen.height || screenWidth != Screen.width )
	        SetupRenderTarget(mask);
	    // A texture can lose its contents without this code releasing it; marking dirty redraws
	    // it.
	    if (target && !target.IsCreated()) {
	        SetDirty();
	    }
        
	    // An inspector toggle for a single redraw, cleared after use.
	    if (ManualDirtyCamera) {
	        controller.SetDirty();
	        ManualDirtyCamera = false;
	    }
	}
}
