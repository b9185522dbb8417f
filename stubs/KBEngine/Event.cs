// Stand-in for the KBEngine client plugin's KBEngine.Event (plain, only what the game calls).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace KBEngine
{
    public static class Event
    {
        private static readonly Dictionary<string, List<KeyValuePair<object, string>>> outs = new Dictionary<string, List<KeyValuePair<object, string>>>();
        private static readonly Queue<KeyValuePair<string, object[]>> outQueue = new Queue<KeyValuePair<string, object[]>>();

        public static void registerOut(string eventname, object obj, string funcname)
        {
            List<KeyValuePair<object, string>> list;
            if (!outs.TryGetValue(eventname, out list))
            {
                outs[eventname] = list = new List<KeyValuePair<object, string>>();
            }
            list.RemoveAll(p => p.Key == obj && p.Value == funcname);
            list.Add(new KeyValuePair<object, string>(obj, funcname));
        }

        public static void fireOut(string eventname, params object[] args)
        {
            outQueue.Enqueue(new KeyValuePair<string, object[]>(eventname, args));
        }

        // The game's own requests; only "login" is sent by the game.
        public static void fireIn(string eventname, params object[] args)
        {
            // Unlike the KBEngine plugin, where fireIn queues the event for handlers registered
            // with registerIn, this stub handles only "login", calling login at once on the
            // caller's thread, and merely logs a warning for any other name.
            if (eventname == "login")
            {
                KBEngineApp.app.login((string)args[0], (string)args[1]);
            }
            else
            {
                Debug.LogWarning("KBEngine.Event.fireIn: unhandled event " + eventname);
            }
        }

        // Hands out the events queued so far (events fired meanwhile wait for the next frame).
        internal static void processOutEvents()
        {
            int count = outQueue.Count;
            while (count-- > 0)
            {
                var e = outQueue.Dequeue();
                List<KeyValuePair<object, string>> list;
                if (!outs.TryGetValue(e.Key, out list))
                {
                    continue;
                }
                foreach (var target in list.ToArray())
                {
                    try
                    {
                        MethodInfo m = target.Key.GetType().GetMethod(target.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                        if (m == null)
                        {
                            Debug.LogError("KBEngine.Event: no method " + target.Value + " for " + e.Key);
                            continue;
                        }
                        m.Invoke(target.Key, e.Value);
                    }
                    catch (Exception ex)
                    {
                        Debug.LogException(ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex);
                    }
                }
            }
        }
    }
}
