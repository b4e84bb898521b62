// Stand-in for UnityEngine.Camera: projection settings and the screen/viewport/world conversions (no rendering).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        float aspectValue = -1f;

        public float fieldOfView { get; set; } = 60f;
        public float fov { get { return fieldOfView; } set { fieldOfView = value; } }
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        public Rect pixelRect
        {
            get
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width;
                float h = targetTexture != null ? targetTexture.height : Screen.height;
                Rect r = rect;
                return new Rect(r.x * w, r.y * h, r.width * w, r.height * h);
            }
            set
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width;
                float h = targetTexture != null ? targetTexture.height : Screen.height;
                rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h);
            }
        }
        public float aspect
        {
            get { Rect p = pixelRect; return aspectValue > 0f ? aspectValue : (p.height > 0f ? p.width / p.height : 1f); }
            set { aspectValue = value; }
        }

        public static Camera main
        {
            get
            {
                foreach (Object o in Engine.SceneObjects(typeof(Camera)))
                {
                    Camera c = (Camera)o;
                    if (c.enabled && c.gameObject.tag == "MainCamera") return c;
                }
                return null;
            }
        }
        public static Camera mainCamera { get { return main; } }
        public static Camera[] allCameras
        {
            get
            {
                List<Camera> list = new List<Camera>();
                foreach (Object o in Engine.SceneObjects(typeof(Camera))) if (((Camera)o).enabled) list.Add((Camera)o);
                list.Sort((a, b) => a.depth.CompareTo(b.depth));
                return list.ToArray();
            }
        }

        /// <summary>
        /// Draws nothing; Unity renders the camera's view into its target here.
        /// </summary>
        public void Render() { }
        /// <summary>
        /// Both buffers are ignored and the camera keeps its target, unlike Unity, which renders
        /// into the given buffers.
        /// </summary>
        public void SetTargetBuffers(RenderBuffer colorBuffer, RenderBuffer depthBuffer) { }

        // Camera space: x right, y up, z forward (distance in front of the camera).
        Vector3 ViewportToCamera(Vector3 v)
        {
            float x = v.x * 2f - 1f, y = v.y * 2f - 1f;
            if (orthographic) return new Vector3(x * orthographicSize * aspect, y * orthographicSize, v.z);
            float t = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3(x * t * aspect * v.z, y * t * v.z, v.z);
        }

        Vector3 CameraToViewport(Vector3 c)
        {
            float x, y;
            if (orthographic) { x = c.x / (orthographicSize * aspect); y = c.y / orthographicSize; }
            else
            {
                float t = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
                float z = c.z == 0f ? 1e-6f : c.z;
                x = c.x / (z * t * aspect); y = c.y / (z * t);
            }
            return new Vector3((x + 1f) * 0.5f, (y + 1f) * 0.5f, c.z);
        }

        Vector3 CameraToWorld(Vector3 c) { return transform.position + transform.rotation * c; }
        Vector3 WorldToCamera(Vector3 p) { return Quaternion.Inverse(transform.rotation) * (p - transform.position); }

        public Vector3 ScreenToViewportPoint(Vector3 p)
        {
            Rect r = pixelRect;
            return new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z);
        }
        public Vector3 ViewportToScreenPoint(Vector3 v)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 v) { return CameraToWorld(ViewportToCamera(v)); }
        public Vector3 WorldToViewportPoint(Vector3 p) { return CameraToViewport(WorldToCamera(p)); }
        public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(ScreenToViewportPoint(p)); }
        public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }

        public Ray ViewportPointToRay(Vector3 v)
        {
            Vector3 near = ViewportToCamera(new Vector3(v.x, v.y, nearClipPlane));
            Vector3 dir = orthographic ? Vector3.forward : near;
            return new Ray(CameraToWorld(near), transform.rotation * dir);
        }
        public Ray ScreenPointToRay(Vector3 p) { return ViewportPointToRay(ScreenToViewportPoint(p)); }
    }
}
