// Stand-in for Unity's UnityEngine.SceneManagement (plain, only what the game calls): a scene is the list
// Resources/Scenes/<name>.prefab, loaded at the start of the next frame.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0
    }

    public struct Scene
    {
    }

    public static class SceneManager
    {
        static string pending;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(string sceneName)
        {
            pending = sceneName;
        }

        /// <summary>Called at the start of a frame: unloads the old scene, builds the new one, tells sceneLoaded.</summary>
        internal static void RunPendingLoad()
        {
            if (pending == null)
            {
                return;
            }
            var file = Path.Combine(Resources.Root, "Scenes", pending + ".prefab");
            pending = null;
            foreach (var r in GameObject.roots.Where(r => !r.keepOnLoad).ToList())
            {
                r.DestroyNow();
            }
            if (File.Exists(file))
            {
                var roots = PrefabLoader.Load(file);
                roots.ForEach(r => Cloner.Enter(r, null));
                roots.ForEach(r => r.RefreshTree());
            }
            try
            {
                sceneLoaded?.Invoke(new Scene(), LoadSceneMode.Single);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
