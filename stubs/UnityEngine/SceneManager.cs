// Stand-in for UnityEngine.SceneManagement: a scene is made by the builder the host registered under its name.
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        static int nextHandle;
        internal static readonly Scene dontDestroy = new Scene("DontDestroyOnLoad");
        readonly int handle;
        public string name { get; }
        internal Scene(string name)
        {
            this.name = name;
            handle = ++nextHandle;
        }
        public static bool operator ==(Scene a, Scene b) { return a.handle == b.handle; }
        public static bool operator !=(Scene a, Scene b) { return a.handle != b.handle; }
        public override bool Equals(object o) { return o is Scene s && s == this; }
        public override int GetHashCode() { return handle; }
    }

    public static class SceneManager
    {
        internal static Scene active;
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return active; }
        public static void LoadScene(string sceneName) { Host.QueueLoad(sceneName, null); }
        public static void LoadScene(int sceneBuildIndex) { Host.QueueLoad(Host.SceneName(sceneBuildIndex), null); }
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            Host.QueueLoad(sceneName, op);
            return op;
        }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(Host.SceneName(sceneBuildIndex)); }

        internal static void RaiseLoaded(Scene s)
        {
            if (sceneLoaded != null) sceneLoaded(s, LoadSceneMode.Single);
        }
        internal static void Reset()
        {
            sceneLoaded = null;
            active = default(Scene);
        }
    }
}
