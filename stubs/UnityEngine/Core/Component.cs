// Stand-in for Unity's UnityEngine.Component, Behaviour and MonoBehaviour (plain, only what the game calls):
// messages by reflection, Invoke timers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject hostObject;

        public GameObject gameObject { get { return hostObject; } internal set { hostObject = value; } }

        public Transform transform { get { return hostObject.transform; } }

        public override string name { get { return hostObject.name; } set { hostObject.name = value; } }

        public string tag { get { return hostObject.tag; } set { hostObject.tag = value; } }

        public bool CompareTag(string tag) { return hostObject.CompareTag(tag); }

        public Component GetComponent(Type type) { return hostObject.GetComponent(type); }

        public T GetComponent<T>() { return hostObject.GetComponent<T>(); }

        public T[] GetComponents<T>() { return hostObject.GetComponents<T>(); }

        public T GetComponentInChildren<T>(bool includeInactive = false) { return hostObject.GetComponentInChildren<T>(includeInactive); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return hostObject.GetComponentsInChildren<T>(includeInactive); }

        internal override void DestroyNow()
        {
            if (destroyed || this is Transform)
            {
                return;
            }
            var b = this as Behaviour;
            if (b != null)
            {
                b.enabledFlag = false;
                b.Refresh();
                if (b.awoken)
                {
                    (b as MonoBehaviour)?.Send("OnDestroy", null);
                }
            }
            hostObject.components.Remove(this);
            destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;
        internal bool awoken;
        // OnEnable was sent and OnDisable not yet.
        internal bool isOn;
        internal bool started;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag != value)
                {
                    enabledFlag = value;
                    Refresh();
                }
            }
        }

        public bool isActiveAndEnabled { get { return isOn; } }

        /// <summary>Brings the messages in line with the object's state: Awake once when first active, then OnEnable/OnDisable.</summary>
        internal void Refresh()
        {
            if (destroyed)
            {
                return;
            }
            bool live = hostObject.Live;
            if (live && !awoken)
            {
                awoken = true;
                Message("Awake");
                if (destroyed || !hostObject.Live)
                {
                    return;
                }
            }
            bool on = live && enabledFlag;
            if (on != isOn)
            {
                isOn = on;
                Message(on ? "OnEnable" : "OnDisable");
            }
        }

        internal virtual void Message(string name)
        {
        }
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        // Invoke timers of every behaviour, in the order they were set.
        internal class Timer
        {
            public MonoBehaviour target;
            public string method;
            public float due;
            public float repeat;
        }

        internal static readonly List<Timer> timers = new List<Timer>();

        /// <summary>The message method of that name, private too, searched up the class chain; null when none.</summary>
        internal static MethodInfo FindMethod(Type type, string name)
        {
            lock (methods)
            {
                if (!methods.TryGetValue((type, name), out var m))
                {
                    for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    {
                        m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                            .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition)
                            .OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
                    }
                    methods[(type, name)] = m;
                }
                return m;
            }
        }

        internal bool Has(string name) { return FindMethod(GetType(), name) != null; }

        /// <summary>Calls the method if there is one; an exception is logged, as Unity does.</summary>
        internal void Send(string name, object arg)
        {
            var m = FindMethod(GetType(), name);
            if (m == null)
            {
                return;
            }
            try
            {
                m.Invoke(this, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal override void Message(string name) { Send(name, null); }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            if (!Has(methodName))
            {
                Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            timers.Add(new Timer { target = this, method = methodName, due = Time.time + time, repeat = repeatRate });
        }

        public void CancelInvoke() { timers.RemoveAll(t => t.target == (object)this); }

        public void CancelInvoke(string methodName) { timers.RemoveAll(t => t.target == (object)this && t.method == methodName); }

        /// <summary>Runs the timers that are due (scaled time); called once a frame after Update.</summary>
        internal static void RunTimers()
        {
            foreach (var t in timers.ToList())
            {
                for (int n = 0; n < 100 && timers.Contains(t) && t.due <= Time.time; n++)
                {
                    if (t.target.destroyed)
                    {
                        timers.Remove(t);
                        break;
                    }
                    if (t.repeat > 0)
                    {
                        t.due += t.repeat;
                    }
                    else
                    {
                        timers.Remove(t);
                    }
                    t.target.Send(t.method, null);
                }
            }
        }
    }
}
