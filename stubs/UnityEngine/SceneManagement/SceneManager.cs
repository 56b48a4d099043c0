// Stand-in for the engine's scene manager: the player builds each scene's root objects by name.
using System;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    internal enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        readonly string m_name;
        internal Scene(string name) { m_name = name; }
        public string name => m_name ?? "";
        internal bool isLoaded => !string.IsNullOrEmpty(m_name);
        public static bool operator ==(Scene a, Scene b) => a.name == b.name;
        public static bool operator !=(Scene a, Scene b) => a.name != b.name;
        public override bool Equals(object o) => o is Scene s && s == this;
        public override int GetHashCode() => name.GetHashCode();
    }

    public static class SceneManager
    {
        internal static Scene activeScene = new Scene("");
        /// <summary>The scenes in build order (set by the player) so that a scene can be loaded by index.</summary>
        public static string[] BuildScenes = new string[0];
        internal static int IndexOf(string name) => Array.IndexOf(BuildScenes, name);
        internal static event Action<Scene, LoadSceneMode> sceneLoaded;
        internal static void RaiseLoaded(Scene s) => sceneLoaded?.Invoke(s, LoadSceneMode.Single);
        public static Scene GetActiveScene() => activeScene;
        public static void LoadScene(string sceneName) => Runtime.RequestScene(sceneName, null);
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation { sceneName = sceneName, progressValue = 0.9f };
            Runtime.RequestScene(sceneName, op);
            return op;
        }
    }
}
