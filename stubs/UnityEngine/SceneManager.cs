// Stand-in for the Unity engine (not rebuilt): scenes by build index (a scene is a function registered by the host).
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal int handle;
        public int buildIndex { get; internal set; }
        public string name { get; internal set; }
        public bool isLoaded => handle != 0 && (handle == Engine.activeScene.handle || handle == Engine.ddolScene.handle);
        public bool IsValid() => handle != 0;
        public GameObject[] GetRootGameObjects() { var h = handle; return Engine.objects.Where(o => o.Live && o.transform.parent == null && o.scene.handle == h).ToArray(); }
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
        public override bool Equals(object o) => o is Scene s && s.handle == handle;
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        internal static void RaiseLoaded(Scene s) => sceneLoaded?.Invoke(s, LoadSceneMode.Single);
        internal static void ClearEvents() => sceneLoaded = null;
        public static int sceneCount => 1;
        public static int sceneCountInBuildSettings => Engine.scenes.Count == 0 ? 0 : Engine.scenes.Keys.Max() + 1;
        public static Scene GetActiveScene() => Engine.activeScene;
        public static void LoadScene(int sceneBuildIndex) => Engine.pendingScene = sceneBuildIndex;
        public static void LoadScene(string sceneName)
        {
            var s = Engine.scenes.FirstOrDefault(kv => kv.Value.name == sceneName);
            if (s.Value.build == null) Debug.LogError($"Scene '{sceneName}' couldn't be loaded: not registered");
            else Engine.pendingScene = s.Key;
        }
    }
}
