// Stand-in for Unity's UnityEngine.Resources and TextAsset (plain, only what the game calls): prefabs from the
// plain .prefab text files, text assets from files, art as blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;

        public TextAsset(string text) { data = System.Text.Encoding.UTF8.GetBytes(text); }

        internal TextAsset(byte[] bytes) { data = bytes; }

        public string text { get { return System.Text.Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); } }
    }

    public static class Resources
    {
        /// <summary>The folder Resources.Load reads (setting).</summary>
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        // Loaded assets by path and kind, so each path gives the same asset, as in Unity.
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            var type = systemTypeInstance;
            string file = Path.Combine(Root, path);
            if (type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type))
            {
                var go = (GameObject)Cached(path + "|prefab", () => File.Exists(file + ".prefab") ? PrefabLoader.Load(file + ".prefab").FirstOrDefault() : null);
                if (go != null)
                {
                    return type.IsInstanceOfType(go) ? go : go.GetComponent(type);
                }
            }
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                var text = Cached(path + "|text", () =>
                {
                    var f = new[] { ".csv", ".txt", ".json", ".bytes" }.Select(e => file + e).FirstOrDefault(File.Exists);
                    return f == null ? null : new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileName(path) };
                });
                if (text != null)
                {
                    return text;
                }
            }
            if (type == typeof(Object) || type.IsAbstract || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type == typeof(TextAsset))
            {
                return null;
            }
            // Art (Sprite, AudioClip, Material ...): a blank placeholder named after the path.
            return Cached(path + "|" + type.FullName, () =>
            {
                var o = (Object)Activator.CreateInstance(type, true);
                o.name = Path.GetFileName(path);
                return o;
            });
        }

        static Object Cached(string key, Func<Object> load)
        {
            if (!cache.TryGetValue(key, out var o) || o == null)
            {
                cache[key] = o = load();
            }
            return o;
        }
    }
}
