// Stand-in for Unity's prefab and scene serialization (plain): reads the project's .prefab text format
// (see the README) into asset objects, and copies hierarchies for Instantiate.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    internal static class PrefabLoader
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        /// <summary>Builds the objects of the file as assets (not in the scene, no messages); returns the top-level ones.</summary>
        internal static List<GameObject> Load(string file)
        {
            var roots = new List<GameObject>();
            var all = new List<GameObject>();
            var stack = new List<GameObject>();
            var refs = new List<Action<Func<string, GameObject>>>();
            GameObject.buildingAssets++;
            try
            {
                var lines = File.ReadAllLines(file);
                for (int i = 0; i < lines.Length; i++)
                {
                    string body = lines[i].TrimStart(' ');
                    if (body.StartsWith("#"))
                    {
                        continue;
                    }
                    int depth = (lines[i].Length - body.Length) / 2;
                    var tokens = Tokenize(body);
                    var go = new GameObject(tokens[0]);
                    stack.RemoveRange(depth, stack.Count - depth);
                    if (depth == 0)
                    {
                        roots.Add(go);
                    }
                    else
                    {
                        go.transform.Attach(stack[depth - 1].transform);
                    }
                    stack.Add(go);
                    all.Add(go);
                    foreach (var token in tokens.Skip(1))
                    {
                        try
                        {
                            Apply(go, token, refs);
                        }
                        catch (Exception e)
                        {
                            Debug.LogError(Path.GetFileName(file) + ":" + (i + 1) + ": " + token + ": " + e.Message);
                        }
                    }
                }
                foreach (var r in refs)
                {
                    // Object and component references resolve by name to the first object of that
                    // name in file order, so same-named objects all resolve to the first one,
                    // while Unity's serialized files refer to each object by its own file ID.
                    r(n => all.FirstOrDefault(g => g.name == n));
                }
            }
            finally
            {
                GameObject.buildingAssets--;
            }
            return roots;
        }

        /// <summary>Splits on white space; "double quoted" parts may hold spaces ("" is an empty token).</summary>
        internal static List<string> Tokenize(string line)
        {
            var tokens = new List<string>();
            var cur = new StringBuilder();
            bool quoted = false, any = false;
            foreach (char c in line)
            {
                if (c == '"')
                {
                    quoted = !quoted;
                    any = true;
                }
                else if (char.IsWhiteSpace(c) && !quoted)
                {
                    if (any)
                    {
                        tokens.Add(cur.ToString());
                    }
                    cur.Clear();
                    any = false;
                }
                else
                {
                    cur.Append(c);
                    any = true;
                }
            }
            if (any)
            {
                tokens.Add(cur.ToString());
            }
            return tokens;
        }

        static void Apply(GameObject go, string token, List<Action<Func<string, GameObject>>> refs)
        {
            int eq = token.IndexOf('=');
            if (eq < 0)
            {
                go.AddComponent(FindType(token));
                return;
            }
            string key = token.Substring(0, eq), value = token.Substring(eq + 1);
            int dot = key.IndexOf('.');
            if (dot >= 0)
            {
                var t = FindType(key.Substring(0, dot));
                var comp = go.GetComponent(t) ?? go.AddComponent(t);
                string member = key.Substring(dot + 1);
                var f = t.GetField(member);
                var p = t.GetProperty(member);
                Assign(f?.FieldType ?? p.PropertyType, value, v =>
                {
                    if (f != null)
                    {
                        f.SetValue(comp, v);
                    }
                    else
                    {
                        p.SetValue(comp, v);
                    }
                }, refs);
                return;
            }
            switch (key)
            {
                case "active": go.SetActive(bool.Parse(value)); break;
                case "tag": go.tag = value; break;
                case "pos": go.transform.localPosition = (Vector3)Parse(typeof(Vector3), value); break;
                case "rot": go.transform.localEulerAngles = (Vector3)Parse(typeof(Vector3), value); break;
                case "size": ((RectTransform)go.transform).sizeDelta = (Vector2)Parse(typeof(Vector2), value); break;
                default: throw new ArgumentException("unknown key");
            }
        }

        /// <summary>A component type by short name among the loaded assemblies.</summary>
        static Type FindType(string name)
        {
            lock (types)
            {
                if (!types.TryGetValue(name, out var found))
                {
                    found = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a =>
                    {
                        try { return a.GetTypes(); }
                        catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
                    }).FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
                    types[name] = found ?? throw new ArgumentException("unknown component " + name);
                }
                return found;
            }
        }

        /// <summary>Parses the value for that type and sets it; references to objects of the file are set once it is built.</summary>
        static void Assign(Type type, string text, Action<object> set, List<Action<Func<string, GameObject>>> refs)
        {
            if (type.IsArray)
            {
                var items = text.Trim('[', ']').Split('|');
                var array = Array.CreateInstance(type.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++)
                {
                    int index = i;
                    Assign(type.GetElementType(), items[i], v => array.SetValue(v, index), refs);
                }
                set(array);
            }
            else if (text.StartsWith("@"))
            {
                set(Pick(Resources.Load<GameObject>(text.Substring(1)), type));
            }
            else if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                refs.Add(byName => set(Pick(byName(text), type)));
            }
            else
            {
                set(Parse(type, text));
            }
        }

        static object Pick(GameObject go, Type type)
        {
            return go == null || type == typeof(GameObject) ? go : (object)go.GetComponent(type);
        }

        static object Parse(Type type, string text)
        {
            var inv = CultureInfo.InvariantCulture;
            if (type == typeof(Sprite))
            {
                // Art: a blank placeholder.
                return Resources.Load<Sprite>(text);
            }
            if (type == typeof(Vector2) || type == typeof(Vector3))
            {
                var f = text.Split(',').Select(x => float.Parse(x, inv)).ToArray();
                return type == typeof(Vector2) ? (object)new Vector2(f[0], f[1]) : new Vector3(f[0], f[1], f[2]);
            }
            // Enum members, and other types Convert.ChangeType cannot build from a string, throw
            // InvalidCastException here; Load logs the token and leaves the member unset, whereas
            // Unity serializes enum fields.
            return Convert.ChangeType(text, type, inv);
        }
    }

    /// <summary>Copies hierarchies as Instantiate does.</summary>
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, Tuple<Vector3, Quaternion> pose)
        {
            var srcGo = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject.buildingAssets++;
            try
            {
                CopyObject(srcGo, null, map);
                foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
                {
                    CopyFields((Component)pair.Key, (Component)pair.Value, map);
                }
            }
            finally
            {
                GameObject.buildingAssets--;
            }
            var root = (GameObject)map[srcGo];
            root.name = srcGo.name + "(Clone)";
            if (parent == null)
            {
                root.transform.localPosition = pose?.Item1 ?? srcGo.transform.position;
                root.transform.localRotation = pose?.Item2 ?? srcGo.transform.rotation;
            }
            Enter(root, parent);
            root.RefreshTree();
            return map[original];
        }

        /// <summary>Puts an asset-built hierarchy under parent (or at the scene roots) as scene objects; no messages yet.</summary>
        internal static void Enter(GameObject root, Transform parent)
        {
            foreach (var go in GameObject.SelfAndDescendants(root, true))
            {
                go.isAsset = false;
            }
            root.transform.Attach(parent);
        }

        static void CopyObject(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag };
            go.SetActive(src.activeSelf);
            map[src] = go;
            map[src.transform] = go.transform;
            var st = (RectTransform)src.transform;
            var t = (RectTransform)go.transform;
            t.localPosition = st.localPosition;
            t.localRotation = st.localRotation;
            t.localScale = st.localScale;
            t.sizeDelta = st.sizeDelta;
            if (parent != null)
            {
                t.Attach(parent);
            }
            foreach (var c in src.components.Skip(1))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = go;
                go.components.Add(n);
                map[c] = n;
            }
            foreach (var child in st.children.ToList())
            {
                CopyObject(child.gameObject, t, map);
            }
        }

        /// <summary>Copies serialized fields: all non-readonly fields of engine types, public ones of the game's; values,
        /// strings, Objects (remapped into the copy) and arrays of those.</summary>
        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            // Unlike Unity's Instantiate, private fields of the game's types marked SerializeField
            // are not copied, public fields marked NonSerialized are, and List fields or fields of
            // serializable classes are skipped, so on the clone those keep what the constructor
            // and field initializers set.
            for (var t = src.GetType(); !(t.Assembly == typeof(Object).Assembly && t.IsAssignableFrom(typeof(MonoBehaviour))); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var type = f.FieldType;
                    if (f.IsInitOnly || !(f.IsPublic || t.Assembly == typeof(Object).Assembly))
                    {
                        continue;
                    }
                    if (Copyable(type))
                    {
                        f.SetValue(dst, Remap(f.GetValue(src), map));
                    }
                    else if (type.IsArray && Copyable(type.GetElementType()) && f.GetValue(src) is Array array)
                    {
                        var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                        for (int i = 0; i < array.Length; i++)
                        {
                            copy.SetValue(Remap(array.GetValue(i), map), i);
                        }
                        f.SetValue(dst, copy);
                    }
                }
            }
        }

        static bool Copyable(Type type)
        {
            return type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type);
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            return value is Object o && map.TryGetValue(o, out var m) ? m : value;
        }
    }
}
