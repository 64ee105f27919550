// Stand-in for the Unity engine (not rebuilt): Time, Input (mouse), Camera, Screen, Application, Debug, Resources.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal static float dt, udt, t, ut, ft;
        internal static bool inFixed;
        public static float deltaTime => inFixed ? fixedDeltaTime : dt;
        public static float unscaledDeltaTime => udt;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time => inFixed ? ft : t;
        public static float unscaledTime => ut;
        public static float realtimeSinceStartup => ut;
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
    }

    public static class Input
    {
        internal static bool held;
        internal static int downFrame = -1, upFrame = -1, releaseFrame = -1;
        public static Vector3 mousePosition { get; internal set; }
        /// <summary>
        /// Only the left button (0) is tracked; others are always false, unlike Unity.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && downFrame == Time.frameCount;
        public static bool GetMouseButtonUp(int button) => button == 0 && upFrame == Time.frameCount;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        /// <summary>
        /// Takes effect at once and ignores fullscreen; Unity applies it after the current frame.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
    }

    public class Camera : Behaviour
    {
        float? aspectSet;
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
        public float orthographicSize { get; set; } = 5f;
        public float aspect { get => aspectSet ?? (float)Screen.width / Screen.height; set => aspectSet = value; }

        public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, p.z));
        public Vector3 WorldToScreenPoint(Vector3 w) { var v = WorldToViewportPoint(w); return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z); }
        /// <summary>
        /// Orthographic projection only; Unity also handles perspective cameras.
        /// </summary>
        public Vector3 ViewportToWorldPoint(Vector3 v) =>
            transform.position + transform.rotation * new Vector3((v.x * 2f - 1f) * orthographicSize * aspect, (v.y * 2f - 1f) * orthographicSize, v.z);
        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            var l = Quaternion.Inverse(transform.rotation) * (w - transform.position);
            return new Vector3((l.x / (orthographicSize * aspect) + 1f) / 2f, (l.y / orthographicSize + 1f) / 2f, l.z);
        }
    }

    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }

    public static class Application
    {
        static string dataPath;
        /// <summary>
        /// Fixed values; Unity reports the running platform and the app's bundle identifier.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string identifier => "com.railways.game";
        public static int targetFrameRate { get; set; } = -1;
        public static string persistentDataPath
        {
            get { var p = dataPath ?? Path.Combine(Path.GetTempPath(), "railways-" + Environment.ProcessId); Directory.CreateDirectory(p); return p; }
            internal set => dataPath = value;
        }
        public static void OpenURL(string url) { Engine.OpenedUrls.Add(url); Debug.Log("Application.OpenURL: " + url); }
        public static void Quit() { Engine.Quitted = true; Debug.Log("Application.Quit"); }
    }

    public static class Debug
    {
        /// <summary>
        /// Always false; Unity gives true in the editor and development builds.
        /// </summary>
        public static bool isDebugBuild => false;
        public static void Log(object message) => Console.Out.WriteLine(message);
        public static void Log(object message, Object context) => Log(message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogException(Exception exception) { Engine.Errors.Add(exception); Console.Error.WriteLine(exception); }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type systemTypeInstance)
        {
            // Only text assets load, from a Resources folder beside the binary, unlike Unity.
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
            var full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            var dir = Path.GetDirectoryName(full);
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(full) + ".*").OrderBy(f => f).FirstOrDefault() : null;
            return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute { }
}
