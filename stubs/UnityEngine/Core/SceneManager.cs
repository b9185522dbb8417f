// Stand-in for Unity's UnityEngine.SceneManagement (plain, only what the game calls): a scene is the list
// Resources/Scenes/<name>.prefab, loaded at the start of the next frame.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        readonly string sceneName;

        internal Scene(string name) { sceneName = name; }

        public string name { get { return sceneName; } }

        /// <summary>The scene's root objects, those kept across loads too, in creation order.</summary>
        public GameObject[] GetRootGameObjects() { return GameObject.roots.Where(r => !r.destroyed).ToArray(); }
    }

    public static class SceneManager
    {
        static string activeName = "";
        static string pending;
        static LoadSceneMode pendingMode;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return new Scene(activeName); }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            pending = sceneName;
            pendingMode = mode;
        }

        /// <summary>Called at the start of a frame: unloads the old scene, builds the new one, tells sceneLoaded.</summary>
        internal static void RunPendingLoad()
        {
            if (pending == null)
            {
                return;
            }
            string name = pending;
            pending = null;
            if (pendingMode == LoadSceneMode.Single)
            {
                foreach (var r in GameObject.roots.Where(r => !r.keepOnLoad).ToList())
                {
                    r.DestroyNow();
                }
                activeName = name;
            }
            var file = Path.Combine(Resources.Root, "Scenes", name + ".prefab");
            if (File.Exists(file))
            {
                var roots = PrefabLoader.Load(file);
                roots.ForEach(r => Cloner.Enter(r, null));
                roots.ForEach(r => r.RefreshTree());
            }
            try
            {
                sceneLoaded?.Invoke(new Scene(name), pendingMode);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
