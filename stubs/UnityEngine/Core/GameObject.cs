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
            // Every object gets a RectTransform here, whereas Unity gives a new GameObject a plain
            // Transform.
            var t = new RectTransform();
            t.gameObject = this;
            components.Add(t);
            if (!isAsset)
            {
                roots.Add(this);
            }
        }

        public Transform transform { get { return (Transform)components[0]; } }

        /// <summary>
        /// The setter takes any string here; Unity throws when the tag is not defined in the tag
        /// manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>In the scene and active: messages, Find and Update apply.</summary>
        internal bool Live { get { return !isAsset && activeInHierarchy; } }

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

        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c)); }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) { return SelfAndDescendants(this, includeInactive).SelectMany(go => go.GetComponents<T>()).ToArray(); }

        /// <summary>The active scene object with that name, first in hierarchy order.</summary>
        public static GameObject Find(string name) { return SceneObjects().FirstOrDefault(go => go.name == name); }

        /// <summary>Scene objects in hierarchy order (pre-order from each root).</summary>
        internal static IEnumerable<GameObject> SceneObjects()
        {
            return roots.ToList().SelectMany(r => SelfAndDescendants(r, false));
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

        internal void DestroyNow()
        {
            var all = SelfAndDescendants(this, true).ToList();
            active = false;
            RefreshTree();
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
            transform.DetachFromParent();
            foreach (var go in all)
            {
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
            }
        }
    }
}
