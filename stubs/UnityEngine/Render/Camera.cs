// Stand-in for the Unity engine (UnityEngine): Camera with a plain perspective/orthographic projection for the
// fixed Screen size (so cursor picking works), Screen, Resolution, Cursor and RenderTexture. Nothing is drawn.
using System;
namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, orthographicSize = 5f, depth;
        public bool orthographic;
        public int cullingMask = -1;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public RenderTexture targetTexture;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        float aspectSet;

        static Camera mainCache;
        static int mainFrame = -1;
        // The first enabled camera tagged "MainCamera", else the first enabled camera.
        public static Camera main
        {
            get
            {
                if (mainFrame == Time.frameCount && mainCache != null && mainCache.isActiveAndEnabled) return mainCache;
                Camera first = null, tagged = null;
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                {
                    if (!c.isActiveAndEnabled) continue;
                    if (first == null) first = c;
                    if (c.CompareTag("MainCamera")) { tagged = c; break; }
                }
                mainCache = tagged; // only a tagged camera is remembered for the rest of the frame
                mainFrame = Time.frameCount;
                // Unity gives null when no enabled camera is tagged "MainCamera"; this stub falls
                // back to the first enabled camera instead.
                return tagged != null ? tagged : first;
            }
        }
        public static Camera[] allCameras => Array.FindAll(Object.FindObjectsOfType<Camera>(), c => c.isActiveAndEnabled);

        float BaseWidth => targetTexture != null ? targetTexture.width : Screen.width;
        float BaseHeight => targetTexture != null ? targetTexture.height : Screen.height;
        public int pixelWidth => (int)(BaseWidth * rect.width);
        public int pixelHeight => (int)(BaseHeight * rect.height);
        public Rect pixelRect => new Rect(BaseWidth * rect.x, BaseHeight * rect.y, pixelWidth, pixelHeight);
        public float aspect
        {
            get => aspectSet > 0f ? aspectSet : pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f;
            set => aspectSet = value;
        }
        public void ResetAspect() => aspectSet = 0f;
        /// <summary>
        /// Render does nothing here, whereas Unity renders the camera's view into its target.
        /// </summary>
        public void Render() { }

        // Half the view height at camera-space depth z.
        float HalfHeight(float z)
        {
            float h = orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return Mathf.Abs(h) < 1e-7f ? 1e-7f : h;
        }
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = HalfHeight(l.z);
            return new Vector3(0.5f + l.x / (2f * h * aspect), 0.5f + l.y / (2f * h), l.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float h = HalfHeight(position.z);
            Vector3 l = new Vector3((position.x - 0.5f) * 2f * h * aspect, (position.y - 0.5f) * 2f * h, position.z);
            return transform.position + transform.rotation * l;
        }
        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));
        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 o = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(o, orthographic ? transform.forward : (o - transform.position).normalized);
        }
        public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(ScreenToViewportPoint(position));
    }

    public struct Resolution
    {
        public int width, height, refreshRate;
        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    // The screen is fixed at 1280x720; SetResolution keeps only the full-screen flag.
    public static class Screen
    {
        public static int width => 1280;
        public static int height => 720;
        public static float dpi => 96f;
        public static bool fullScreen = true;
        public static int sleepTimeout;
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
        public static Resolution[] resolutions => new[] { currentResolution };
        public static void SetResolution(int width, int height, bool fullscreen) => fullScreen = fullscreen;
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate) => fullScreen = fullscreen;
    }

    public enum CursorMode { Auto, ForceSoftware }
    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
        /// <summary>
        /// The texture and hotspot are ignored here; Unity changes the cursor image.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }

    public class RenderTexture : Texture
    {
        public int depth;
        bool created;
        public static RenderTexture active;
        public RenderTexture(int width, int height, int depth) { w = width; h = height; this.depth = depth; }
        /// <summary>
        /// Each call makes a new texture here, whereas Unity reuses textures from a pool.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0) => new RenderTexture(width, height, depthBuffer);
        public static void ReleaseTemporary(RenderTexture temp) => temp.Release();
        public bool Create() => created = true;
        public void Release() => created = false;
        public bool IsCreated() => created;
    }
}
