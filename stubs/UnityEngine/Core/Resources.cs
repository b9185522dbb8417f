// Stand-in for Unity's UnityEngine.Resources and TextAsset (plain, only what the game calls): prefabs from the
// plain .prefab text files, text assets from .csv files, art as blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        internal static readonly string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        // Loaded assets by kind and path, so each path gives the same asset, as in Unity.
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            var type = typeof(T);
            string file = Path.Combine(Root, path);
            if (!cache.TryGetValue(type.Name + ":" + path, out var o))
            {
                if (type == typeof(GameObject))
                {
                    o = File.Exists(file + ".prefab") ? PrefabLoader.Load(file + ".prefab").FirstOrDefault() : null;
                }
                else if (type == typeof(TextAsset))
                {
                    o = File.Exists(file + ".csv") ? new TextAsset { text = File.ReadAllText(file + ".csv") } : null;
                }
                else
                {
                    // Art (Sprite, AudioClip): a blank placeholder named after the path.
                    o = (Object)Activator.CreateInstance(type);
                    o.name = Path.GetFileName(path);
                }
                cache[type.Name + ":" + path] = o;
            }
            return (T)o;
        }
    }
}
