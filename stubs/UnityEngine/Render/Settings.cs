// Stand-in for the Unity engine (UnityEngine): QualitySettings, RenderSettings and Gizmos. Settings are plain
// value holders; gizmos draw nothing.
namespace UnityEngine
{
    public enum FogMode { Linear = 1, Exponential, ExponentialSquared }

    public static class QualitySettings
    {
        public static int vSyncCount = 1, antiAliasing, masterTextureLimit, pixelLightCount = 4;
        public static float shadowDistance = 150f;
        public static string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        static int level = 5;
        public static int GetQualityLevel() => level;
        /// <summary>
        /// Only the stored level changes here, whatever the index; in Unity, switching level also
        /// applies that level's settings, such as shadowDistance and antiAliasing, which here keep
        /// whatever was last assigned.
        /// </summary>
        public static void SetQualityLevel(int index) => level = index;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = index;
    }

    public static class RenderSettings
    {
        public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
        public static float ambientIntensity = 1f, fogDensity = 0.01f, fogStartDistance, fogEndDistance = 300f;
        public static bool fog;
        public static Color fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
        public static FogMode fogMode = FogMode.ExponentialSquared;
        public static Material skybox;
    }

    public static class Gizmos
    {
        public static Color color = new Color(1f, 1f, 1f, 1f);
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawRay(Ray r) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawIcon(Vector3 center, string name) { }
    }
}
