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
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public string tag { get { return gameObject.tag; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        public T GetComponentInChildren<T>() { return gameObject.GetComponentsInChildren<T>(false).FirstOrDefault(); }
    }

    public class Behaviour : Component
    {
        internal bool awoken;
        // OnEnable was sent and OnDisable not yet.
        internal bool isOn;
        internal bool started;

        public bool isActiveAndEnabled { get { return isOn; } }

        /// <summary>Brings the messages in line with the object's state: Awake once when first active, then OnEnable/OnDisable.</summary>
        internal void Refresh()
        {
            bool live = gameObject.Live;
            if (live && !awoken)
            {
                awoken = true;
                (this as MonoBehaviour)?.Send("Awake", null);
                if (!gameObject.Live)
                {
                    return;
                }
            }
            if (live != isOn)
            {
                isOn = live;
                (this as MonoBehaviour)?.Send(live ? "OnEnable" : "OnDisable", null);
            }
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

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            timers.Add(new Timer { target = this, method = methodName, due = Time.time + time, repeat = repeatRate });
        }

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
                    t.due += t.repeat;
                    t.target.Send(t.method, null);
                }
            }
        }
    }
}
