// Stand-in for the Unity engine (UnityEngine): Application (quit, scene loads, paths, platform),
// UnityEngine.SceneManagement, Debug (one line each to standard output) and Resources (no assets here).
using System;
using System.IO;
using System.Linq;
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17,
    }
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Application
    {
        internal static string s_pendingLoad;
        internal static int s_level;
        internal static string s_levelName = "";

        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void Report(string message, string stack, LogType type) => logMessageReceived?.Invoke(message, stack, type);

        public static void Quit()
        {
            foreach (var go in Object.FindObjectsOfType<GameObject>()) go.SendMessage("OnApplicationQuit", SendMessageOptions.DontRequireReceiver);
            EngineHost.QuitHandler?.Invoke();
        }
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool isMobilePlatform => false;
        public static bool isFocused => true;
        public static RuntimePlatform platform => OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        public static string dataPath => Directory.GetCurrentDirectory().Replace('\\', '/');
        /// <summary>
        /// Saves and settings land in the working directory, not in a per-user folder as in Unity.
        /// </summary>
        public static string persistentDataPath => dataPath;
        public static string streamingAssetsPath => dataPath + "/StreamingAssets";
        public static string version => "1.0";
        public static string unityVersion => "2017.4.0f1";
        public static string productName => "Game";
        public static string companyName => "";
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);

        // Scene loads happen at the end of the frame: every object not kept by DontDestroyOnLoad is
        // destroyed, then the host builds the scene again.
        internal static void Load(string scene, int index)
        {
            s_pendingLoad = scene;
            if (index >= 0) s_level = index;
            s_levelName = scene;
        }
        /// <summary>
        /// Loading by index sets the level name to the index as text, whereas Unity would report
        /// the scene's own name.
        /// </summary>
        [Obsolete("Use SceneManager")] public static void LoadLevel(int index) => Load(index.ToString(), index);
        [Obsolete("Use SceneManager")] public static void LoadLevel(string name) => Load(name, -1);
        [Obsolete("Use SceneManager")] public static int loadedLevel => s_level;
        [Obsolete("Use SceneManager")] public static string loadedLevelName => s_levelName;
        [Obsolete("Use SceneManager")] public static bool isLoadingLevel => s_pendingLoad != null;
    }

    public static class Debug
    {
        public static bool isDebugBuild => true;
        static void Write(string prefix, object message, LogType type)
        {
            var s = message == null ? "Null" : message.ToString();
            Console.WriteLine(prefix + s);
            Application.Report(s, "", type);
        }
        public static void Log(object message) => Write("", message, LogType.Log);
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Write("Warning: ", message, LogType.Warning);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Write("Error: ", message, LogType.Error);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception, Object context) => LogException(exception);
        public static void LogException(Exception exception)
        {
            // Prints at most four stack lines and leaves out reflection and runtime frames, where
            // Unity logs the whole trace.
            var stack = string.Join("\n", (exception.StackTrace ?? "").Split('\n').Where(l => !l.Contains(" System.Reflection.") && !l.Contains(" System.Runtime")).Take(4).Select(l => l.TrimEnd()));
            var s = exception.GetType().Name + ": " + exception.Message;
            Console.WriteLine("Exception: " + s + (stack.Length > 0 ? "\n" + stack : ""));
            Application.Report(s, stack, LogType.Exception);
        }
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f, bool depthTest = true) { }
        public static void Break() { }
    }

    public static class Resources
    {
        public static Object Load(string path) => null;
        public static Object Load(string path, Type systemTypeInstance) => null;
        public static T Load<T>(string path) where T : Object => null;
        public static T[] LoadAll<T>(string path) where T : Object => new T[0];
        // Every live object of the type, inactive ones too.
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.FindAll(typeof(T), true).ConvertAll(o => (T)o).ToArray();
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }
    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Done at once with progress 1, although the load waits for the end of the frame; in Unity
        /// isDone stays false until loading finishes.
        /// </summary>
        public bool isDone => true;
        public float progress => 1f;
        public bool allowSceneActivation { get; set; } = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }
    public struct Scene
    {
        /// <summary>
        /// Name and index follow the last load request at once, before that load runs; in Unity
        /// they change only once loading finishes.
        /// </summary>
        public string name => Application.s_levelName;
        public int buildIndex => Application.s_level;
        public bool isLoaded => true;
        public string path => name;
        public bool IsValid() => true;
        public GameObject[] GetRootGameObjects() => Engine.objects.FindAll(g => !g.m_destroyed && g.m_transform.m_parent == null).ToArray();
    }
    public static class SceneManager
    {
        public static int sceneCount => 1;
        public static Scene GetActiveScene() => new Scene();
        /// <summary>
        /// The mode is ignored, so an additive load also replaces the whole scene.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => Application.Load(sceneBuildIndex.ToString(), sceneBuildIndex);
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Application.Load(sceneName, -1);
    }
}
