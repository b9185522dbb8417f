// Stand-in for Unity's UnityEngine.GameObject (plain, only what the game calls): components, activation, Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        // Scene roots in creation order (prefab assets and clones being built are not in it).
        internal static readonly List<GameObject> roots = new List<GameObject>();
        // While > 0, new GameObjects are assets: not in the scene, no messages.
        internal static int buildingAssets;

        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        internal bool keepOnLoad;
        bool active = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            isAsset = buildingAssets > 0;
            var t = new RectTransform();
            t.gameObject = this;
            components.Add(t);
            if (!isAsset)
            {
                roots.Add(this);
            }
        }

        public Transform transform { get { return (Transform)components[0]; } }

        public GameObject gameObject { get { return this; } }

        public string tag { get; set; } = "Untagged";

        public bool CompareTag(string tag) { return this.tag == tag; }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>In the scene and active: messages, Find and Update apply.</summary>
        internal bool Live { get { return !destroyed && !isAsset && activeInHierarchy; } }

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            active = value;
            RefreshTree();
        }

        /// <summary>Sends Awake/OnEnable/OnDisable to every behaviour below whose state changed.</summary>
        internal void RefreshTree()
        {
            foreach (var go in SelfAndDescendants(this, true).ToList())
            {
                foreach (var b in go.components.OfType<Behaviour>().ToList())
                {
                    b.Refresh();
                }
            }
        }

        public Component AddComponent(Type componentType)
        {
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.gameObject = this;
            components.Add(c);
            (c as Behaviour)?.Refresh();
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component[] GetComponents(Type type) { return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }

        public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }

        public Component GetComponentInChildren(Type type, bool includeInactive = false) { return GetComponentsInChildren(type, includeInactive).FirstOrDefault(); }

        public T GetComponentInChildren<T>(bool includeInactive = false) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            return SelfAndDescendants(this, includeInactive).SelectMany(go => go.GetComponents(type)).ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }

        /// <summary>Calls the named method (private too) on every MonoBehaviour of this active object.</summary>
        public void SendMessage(string methodName, object value)
        {
            if (!Live)
            {
                return;
            }
            foreach (var b in components.OfType<MonoBehaviour>().ToList())
            {
                b.Send(methodName, value);
            }
        }

        /// <summary>The active scene object with that name, first in hierarchy order; "a/b" paths go down from a root.</summary>
        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                var parts = name.TrimStart('/').Split('/');
                foreach (var r in roots.Where(r => r.Live && r.name == parts[0]))
                {
                    var t = r.transform;
                    for (int i = 1; i < parts.Length && t != null; i++)
                    {
                        t = t.Find(parts[i]);
                    }
                    if (t != null && t.gameObject.Live)
                    {
                        return t.gameObject;
                    }
                }
                return null;
            }
            return SceneObjects(false).FirstOrDefault(go => go.name == name);
        }

        /// <summary>Scene objects in hierarchy order (pre-order from each root).</summary>
        internal static IEnumerable<GameObject> SceneObjects(bool includeInactive)
        {
            return roots.ToList().Where(r => !r.destroyed).SelectMany(r => SelfAndDescendants(r, includeInactive));
        }

        internal static IEnumerable<GameObject> SelfAndDescendants(GameObject go, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                yield break;
            }
            yield return go;
            foreach (var child in go.transform.children.ToList())
            {
                foreach (var d in SelfAndDescendants(child.gameObject, includeInactive))
                {
                    yield return d;
                }
            }
        }

        internal override void DestroyNow()
        {
            if (destroyed)
            {
                return;
            }
            var all = SelfAndDescendants(this, true).ToList();
            bool wasActive = active;
            if (!isAsset)
            {
                active = false;
                RefreshTree();
            }
            foreach (var go in all)
            {
                foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
                {
                    if (b.awoken)
                    {
                        b.Send("OnDestroy", null);
                    }
                }
            }
            active = wasActive;
            transform.DetachFromParent();
            roots.Remove(this);
            foreach (var go in all)
            {
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
            }
        }
    }
}
