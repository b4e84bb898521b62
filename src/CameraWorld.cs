/*
 * Attaches to a world camera to answer, at most once per rendered frame, what object lies under
 * the cursor, the first touch or the screen centre, and where the cursor meets a horizontal ground
 * plane. Results are cached in shared fields and marked valid; OnPostRender clears them so the
 * next frame raycasts again. A static accessor finds the active world camera. On iPhone, Start
 * routes rendering to a second display when one exists.
 */
using UnityEngine;

public class CameraWorld : MonoBehaviour {
    public LayerMask layerMask;
    public GameObject pointOverObject;
    bool objValid;
    bool intersectValid;
    Vector3 groundIntersection;
    float objDistance,
        groundDistance;
    public bool forceTargetViewer = false;
    public Plane groundPlane;
    public Plane ceilPlane;
    private static CameraWorld s_CameraWorld;
    /// <summary>
    /// Resolves once and caches: with exactly one CameraWorld in the scene it is used; otherwise
    /// the GuiManager's auxCamera is tried, then the first one found, and with none an error is
    /// logged and null returned. The setter overrides this.
    /// </summary>
    public static CameraWorld ActiveWorldCamera {
        get {
            if (!s_CameraWorld) {
                CameraWorld[] worldCamList = (CameraWorld[])FindSceneObjectsOfType(typeof(CameraWorld));
                if (worldCamList.Length ==1)
                {
                    s_CameraWorld = worldCamList[0];
                }
                else 
                {
                    if (GuiManager.Instance != null )
                    {
                        Camera tCam = GuiManager.Instance.auxCamera;
                        s_CameraWorld = tCam.GetComponent<CameraWorld>();
                    }
                    if (s_CameraWorld == null )
                    {
                        if (worldCamList.Length > 0)
                            s_CameraWorld = worldCamList[0];
                        else
                            Debug.LogError("There are " + worldCamList.Length + " world cameras. Unable to auto-resolve one. ");
                    }
                }
            }
            return s_CameraWorld;
        }
        set {
            s_CameraWorld = value;
        }
    }
    /// <summary>
    /// CursorOverObject, TouchOverObject and CameraOverObject share one cache, so whichever is read
    /// first after a render fixes the answer for all three until OnPostRender.
    /// </summary>
    public GameObject CursorOverObject {
        get {
            if (objValid) {
                return pointOverObject;
            }
            objValid = true;
            Ray ray = camera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            // On a miss, the previous value of pointOverObject is returned, which OnPostRender
            // clears to null.
            if (Physics.Raycast(ray, out hit)) {
                pointOverObject = hit.collider.gameObject;
            }
            return pointOverObject;
        }
    }

    public GameObject TouchOverObject {
        get {
            if (objValid) {
                return pointOverObject;
            }
            // With no touches this returns null without marking the cache valid, so a later read
            // can still raycast.
            if (Input.touchCount == 0) return null;
            objValid = true;
            Ray ray = camera.ScreenPointToRay(Input.touches[0].position);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit)) {
                pointOverObject = hit.collider.gameObject;
            }
            return pointOverObject;
        }
    }
    public GameObject CameraOverObject {
        get {
            if (objValid) {
                return pointOverObject;
            }
            objValid = true;
            // Viewport point (0.5, 0.5) is the centre of the camera's view.
            Ray ray = camera.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit)) {
                pointOverObject = hit.collider.gameObject;
            }
            return pointOverObject;
        }
    }
    public Vector3 CursorIntersectGroundPlane {
        get {
            if (intersectValid) {
                return groundIntersection;
            }
            intersectValid = true;
            groundIntersection = GetPointIntersectGroundPlane(Input.mousePosition);
            return groundIntersection;
        }
    }

    public Plane GroundPlane {
        get { return groundPlane; }
        set { groundPlane = value; }
    }

    public Vector3 GetPointIntersectGroundPlane(Vector3 position) {
      Ray ray = camera.ScreenPointToRay(position);
      // Plane.Raycast fails when the ray is parallel to the plane or meets it behind the origin;
      // then the ceiling plane is tried, and failing both, the zero vector is returned.
      if (groundPlane.Raycast(ray, out groundDistance)) {
          groundIntersection = ray.origin + (groundDistance * ray.direction);
      }
      else if(ceilPlane.Raycast(ray, out groundDistance)) {
          groundIntersection = ray.origin + (groundDistance * ray.direction);
      }
      else {
          Debug.Log(groundPlane);
          Debug.LogError("Ground plane not set or casting parallel to the ground plane. "+ray);
          groundIntersection = Vector3.zero;
      }
      return groundIntersection;
    }
    
    void Awake() {
        // The ground plane faces up through (0, -15, 0), so it is the plane y = -15; a ray from y
        // = 0 pointing down hits it 15 units lower.
        groundPlane = new Plane(Vector3.up, Vector3.down * 15f);
        // The ceiling plane faces down at y = 100, catching rays that point upward.
        ceilPlane = new Plane(Vector3.down, Vector3.up * 100);
    }
    void Start() {
        objValid = false;
        Debug.Log("CameraWorld::Start");
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            Debug.Log("Looking for multiple displays");
            if (Display.displays.Length > 1) {
                Debug.Log("Setting display to AirPlay: " + Display.displays[1].systemWidth + "x" + Display.displays[1].systemHeight);
                camera.SetTargetBuffers(Display.displays[1].colorBuffer, Display.displays[1].depthBuffer);
                Display.displays[1].SetRenderingResolution(Display.displays[1].systemWidth, Display.displays[1].systemHeight);
            }
            else
            {
                Debug.Log("Setting display buffer to primary: " + Display.displays.Length );
                camera.SetTargetBuffers(Display.main.colorBuffer, Display.main.depthBuffer);
            }
        }
    }
    void Update() {
        // Keeping the background the same as the fog colour makes distant geometry fade into it.
        camera.backgroundColor = RenderSettings.fogColor;
    }

    /// <summary>
    /// Clearing here, after this camera renders, keeps the cached raycast results valid for one
    /// frame only.
    /// </summary>
    void OnPostRender() {
        pointOverObject = null;
        objValid = false;
        intersectValid = false;
        groundIntersection = Vector3.zero;
    }
   
}
