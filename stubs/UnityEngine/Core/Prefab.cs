// Stand-in for Unity's prefab and scene serialization (plain): reads the project's .prefab text format
// (see the team contract) into asset objects, and copies hierarchies for Instantiate.
using System;
using System.Collections;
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
                    string line = lines[i].TrimEnd();
                    string body = line.TrimStart(' ');
                    if (body.Length == 0 || body.StartsWith("#"))
                    {
                        continue;
                    }
                    int depth = Math.Min((line.Length - body.Length) / 2, stack.Count);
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
                    string where = Path.GetFileName(file) + ":" + (i + 1) + ": ";
                    foreach (var token in tokens.Skip(1))
                    {
                        try
                        {
                            Apply(go, token, refs, where);
                        }
                        catch (Exception e)
                        {
                            Debug.LogError(where + token + ": " + e.Message);
                        }
                    }
                }
                foreach (var r in refs)
                {
                    r(n => all.FirstOrDefault(g => g.name == n));
                }
            }
            finally
            {
                GameObject.buildingAssets--;
            }
            return roots;
        }

        /// <summary>Splits on spaces; "double quoted" parts may hold spaces and \" \\ \n escapes.</summary>
        static List<string> Tokenize(string s)
        {
            var tokens = new List<string>();
            var sb = new StringBuilder();
            bool quoted = false, any = false;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (quoted && c == '\\' && i + 1 < s.Length)
                {
                    c = s[++i];
                    sb.Append(c == 'n' ? '\n' : c);
                }
                else if (c == '"')
                {
                    quoted = !quoted;
                    any = true;
                }
                else if (c == ' ' && !quoted)
                {
                    if (sb.Length > 0 || any)
                    {
                        tokens.Add(sb.ToString());
                    }
                    sb.Clear();
                    any = false;
                }
                else
                {
                    sb.Append(c);
                }
            }
            if (sb.Length > 0 || any)
            {
                tokens.Add(sb.ToString());
            }
            return tokens;
        }

        static void Apply(GameObject go, string token, List<Action<Func<string, GameObject>>> refs, string where)
        {
            int eq = token.IndexOf('=');
            if (eq < 0)
            {
                var t = FindType(token);
                if (t == null)
                {
                    Debug.LogError(where + "unknown component " + token);
                }
                else if (!go.components.Any(c => c.GetType() == t))
                {
                    go.AddComponent(t);
                }
                return;
            }
            string key = token.Substring(0, eq), value = token.Substring(eq + 1);
            int dot = key.LastIndexOf('.');
            if (dot >= 0)
            {
                var t = FindType(key.Substring(0, dot));
                if (t == null)
                {
                    Debug.LogError(where + "unknown component " + key.Substring(0, dot));
                    return;
                }
                var comp = go.GetComponent(t) ?? go.AddComponent(t);
                SetMember(comp, key.Substring(dot + 1), value, refs, where);
                return;
            }
            switch (key)
            {
                case "active": go.SetActive(bool.Parse(value)); break;
                case "tag": go.tag = value; break;
                case "pos": go.transform.localPosition = (Vector3)Parse(typeof(Vector3), value); break;
                case "rot": go.transform.localEulerAngles = (Vector3)Parse(typeof(Vector3), value); break;
                case "scale": go.transform.localScale = (Vector3)Parse(typeof(Vector3), value); break;
                case "size": ((RectTransform)go.transform).sizeDelta = (Vector2)Parse(typeof(Vector2), value); break;
                default: Debug.LogError(where + "unknown key " + key); break;
            }
        }

        /// <summary>A component type by full or short name among the loaded assemblies.</summary>
        static Type FindType(string name)
        {
            lock (types)
            {
                if (!types.TryGetValue(name, out var found))
                {
                    var all = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a =>
                    {
                        try { return a.GetTypes(); }
                        catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
                    }).Where(t => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters).ToList();
                    found = all.FirstOrDefault(t => t.FullName == name) ?? all.FirstOrDefault(t => t.Name == name);
                    if (found != null)
                    {
                        types[name] = found;
                    }
                }
                return found;
            }
        }

        static void SetMember(object target, string member, string value, List<Action<Func<string, GameObject>>> refs, string where)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                var f = t.GetField(member, flags);
                if (f != null)
                {
                    Assign(f.FieldType, value, v => f.SetValue(target, v), refs, where);
                    return;
                }
                var p = t.GetProperty(member, flags);
                if (p != null && p.CanWrite)
                {
                    Assign(p.PropertyType, value, v => p.SetValue(target, v), refs, where);
                    return;
                }
            }
            Debug.LogError(where + target.GetType().Name + " has no member " + member);
        }

        /// <summary>Parses the value for that type and sets it; references to objects of the file are set once it is built.</summary>
        static void Assign(Type type, string text, Action<object> set, List<Action<Func<string, GameObject>>> refs, string where)
        {
            var elem = type.IsArray ? type.GetElementType()
                : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
            if (elem != null)
            {
                var parts = text.Trim('[', ']');
                var items = parts.Length == 0 ? new string[0] : parts.Split('|');
                IList list = type.IsArray ? Array.CreateInstance(elem, items.Length) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < items.Length; i++)
                {
                    int index = i;
                    if (!type.IsArray)
                    {
                        list.Add(elem.IsValueType ? Activator.CreateInstance(elem) : null);
                    }
                    Assign(elem, items[i], v => list[index] = v, refs, where);
                }
                set(list);
                return;
            }
            bool isScene = type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
            if (!isScene || text.Length == 0 || text == "null")
            {
                set(Parse(type, text));
                return;
            }
            if (text.StartsWith("@"))
            {
                set(Pick(Resources.Load<GameObject>(text.Substring(1)), type, text, where));
                return;
            }
            refs.Add(byName => set(Pick(byName(text), type, text, where)));
        }

        static object Pick(GameObject go, Type type, string text, string where)
        {
            object v = go == null ? null : type == typeof(GameObject) ? go : (object)go.GetComponent(type);
            if (v == null)
            {
                Debug.LogError(where + "no " + type.Name + " named " + text);
            }
            return v;
        }

        static object Parse(Type type, string text)
        {
            var inv = CultureInfo.InvariantCulture;
            if (type == typeof(string))
            {
                return text;
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, text, true);
            }
            if (type == typeof(bool))
            {
                return bool.Parse(text);
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                return Convert.ChangeType(text, type, inv);
            }
            if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Color) || type == typeof(Quaternion))
            {
                var f = text.Split(',').Select(x => float.Parse(x, inv)).Concat(new float[4]).ToArray();
                if (type == typeof(Vector2)) return new Vector2(f[0], f[1]);
                if (type == typeof(Vector3)) return new Vector3(f[0], f[1], f[2]);
                if (type == typeof(Quaternion)) return Quaternion.Euler(f[0], f[1], f[2]);
                return new Color(f[0], f[1], f[2], text.Split(',').Length > 3 ? f[3] : 1f);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                // Art and text assets: by path, or a blank placeholder.
                return text.Length == 0 || text == "null" ? null : Resources.Load(text.TrimStart('@'), type);
            }
            throw new NotSupportedException("cannot read a " + type.Name);
        }
    }

    /// <summary>Copies hierarchies as Instantiate does.</summary>
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldSpace, Tuple<Vector3, Quaternion> pose)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = original.CloneAsset();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject.buildingAssets++;
            try
            {
                CopyObject(srcGo, null, map);
                foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
                {
                    CopyFields(pair.Key, pair.Value, map, true);
                }
            }
            finally
            {
                GameObject.buildingAssets--;
            }
            var root = (GameObject)map[srcGo];
            root.name = srcGo.name + "(Clone)";
            var t = root.transform;
            if (parent == null && pose == null)
            {
                t.localPosition = srcGo.transform.position;
                t.localRotation = srcGo.transform.rotation;
            }
            Enter(root, parent);
            if (pose != null)
            {
                t.position = pose.Item1;
                t.rotation = pose.Item2;
            }
            else if (parent != null && worldSpace)
            {
                t.position = srcGo.transform.position;
                t.rotation = srcGo.transform.rotation;
            }
            root.RefreshTree();
            return map[original];
        }

        /// <summary>Puts an asset-built hierarchy under parent (or at the scene roots) as scene objects; no messages yet.</summary>
        internal static void Enter(GameObject root, Transform parent)
        {
            root.transform.Attach(parent);
            if (parent == null || !parent.gameObject.isAsset)
            {
                foreach (var go in GameObject.SelfAndDescendants(root, true))
                {
                    go.isAsset = false;
                }
                if (parent == null)
                {
                    GameObject.roots.Add(root);
                }
            }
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
            foreach (var c in src.components.Skip(1).Where(c => !c.destroyed))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = go;
                go.components.Add(n);
                if (c is Behaviour b)
                {
                    ((Behaviour)n).enabledFlag = b.enabledFlag;
                }
                map[c] = n;
            }
            foreach (var child in st.children.ToList())
            {
                CopyObject(child.gameObject, t, map);
            }
        }

        /// <summary>Copies serialized fields: all non-readonly fields of engine types, public or [SerializeField] ones of the game's.</summary>
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, bool component)
        {
            for (var t = src.GetType(); t != null && t != typeof(object) && !(component && t.Assembly == typeof(Object).Assembly && t.IsAssignableFrom(typeof(MonoBehaviour))); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || !(engine || f.IsPublic || f.IsDefined(typeof(SerializeField))))
                    {
                        continue;
                    }
                    if (TryCopy(f.FieldType, f.GetValue(src), map, out var v))
                    {
                        f.SetValue(dst, v);
                    }
                }
            }
        }

        static bool TryCopy(Type type, object value, Dictionary<Object, Object> map, out object result)
        {
            result = value;
            if (type.IsValueType || type == typeof(string))
            {
                return true;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                result = value is Object o && map.TryGetValue(o, out var m) ? m : value;
                return true;
            }
            var elem = type.IsArray ? type.GetElementType()
                : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
            if (elem != null)
            {
                if (value == null)
                {
                    return true;
                }
                var src = (IList)value;
                IList list = type.IsArray ? Array.CreateInstance(elem, src.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < src.Count; i++)
                {
                    if (!TryCopy(elem, src[i], map, out var v))
                    {
                        return false;
                    }
                    if (type.IsArray) list[i] = v; else list.Add(v);
                }
                result = list;
                return true;
            }
            bool custom = type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type)
                && (type.Namespace == null || !type.Namespace.StartsWith("System"));
            if (!custom)
            {
                return false;
            }
            if (value != null)
            {
                try
                {
                    result = Activator.CreateInstance(value.GetType(), true);
                }
                catch (MissingMethodException)
                {
                    result = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(value.GetType());
                }
                CopyFields(value, result, map, false);
            }
            return true;
        }
    }
}
