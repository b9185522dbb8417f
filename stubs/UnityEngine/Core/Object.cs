// Stand-in for Unity's UnityEngine.Object (plain, only what the game calls): names, Instantiate, Destroy, null checks.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string objName = "";
        internal bool destroyed;

        public virtual string name { get { return objName; } set { objName = value; } }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }

        public override int GetHashCode() { return base.GetHashCode(); }

        public static bool operator ==(Object a, Object b)
        {
            bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !(o == null); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, null); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent, null); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Clone(original, null, Tuple.Create(position, rotation)); }

        // Destroys pending at the end of a frame (or later, when delayed), in call order.
        internal static readonly List<KeyValuePair<GameObject, float>> pendingDestroys = new List<KeyValuePair<GameObject, float>>();

        /// <summary>
        /// An Object that is not a GameObject, such as a Component, throws InvalidCastException
        /// here, whereas Unity's Destroy also accepts a component and removes just that component
        /// from its object.
        /// </summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj != null)
            {
                pendingDestroys.Add(new KeyValuePair<GameObject, float>((GameObject)obj, Time.time + t));
            }
        }

        /// <summary>Runs the destroys that are due; called at the end of each frame.</summary>
        internal static void RunPendingDestroys()
        {
            var due = pendingDestroys.Where(p => p.Value <= Time.time).ToList();
            pendingDestroys.RemoveAll(p => p.Value <= Time.time);
            foreach (var p in due)
            {
                if (p.Key != null)
                {
                    p.Key.DestroyNow();
                }
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // Here a child object marks its hierarchy's root, so the whole tree is kept; Unity
            // applies DontDestroyOnLoad only to root objects or components on them and ignores
            // others with a warning.
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.root.gameObject.keepOnLoad = true;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var go in GameObject.SceneObjects())
            {
                found.AddRange(go.components.Where(type.IsInstanceOfType));
            }
            return found.ToArray();
        }

        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
    }
}
