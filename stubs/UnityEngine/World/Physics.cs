// Stand-in for Unity's UnityEngine.Collider / BoxCollider and trigger messages (plain box overlap each physics step).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        static int _count;
        internal readonly int order = ++_count;

        public bool enabled = true;
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        /// <summary>
        /// There is no center offset, so the box is always centred on the transform, unlike Unity's
        /// BoxCollider, which has a center.
        /// </summary>
        public Vector3 size = Vector3.one;

        // World axis-aligned box around the rotated, scaled box.
        internal void WorldBox(out Vector3 min, out Vector3 max)
        {
            Transform t = transform;
            Vector3 s = t.lossyScale;
            Quaternion r = t.rotation;
            Vector3 c = t.position;
            Vector3 ax = r * new Vector3(size.x * s.x * 0.5f, 0, 0);
            Vector3 ay = r * new Vector3(0, size.y * s.y * 0.5f, 0);
            Vector3 az = r * new Vector3(0, 0, size.z * s.z * 0.5f);
            Vector3 e = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
            min = c - e;
            max = c + e;
        }
    }

    public static partial class Player
    {
        // Trigger pairs touching at the last step, lower collider order first.
        static HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();

        /// <summary>
        /// Pairs trigger here without any Rigidbody, and no OnTriggerExit is sent when a pair
        /// parts. Unity requires a Rigidbody on one of the two and sends OnTriggerExit.
        /// </summary>
        static partial void PhysicsStep()
        {
            List<BoxCollider> live = new List<BoxCollider>();
            foreach (BoxCollider c in Object.FindObjectsOfType<BoxCollider>())
            {
                if (c.enabled && c.gameObject.activeInHierarchy)
                {
                    live.Add(c);
                }
            }
            live.Sort((a, b) => a.order.CompareTo(b.order));
            int n = live.Count;
            Vector3[] min = new Vector3[n], max = new Vector3[n];
            for (int i = 0; i < n; i++)
            {
                live[i].WorldBox(out min[i], out max[i]);
            }

            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            List<(Collider, Collider, string)> calls = new List<(Collider, Collider, string)>();
            for (int i = 0; i < n; i++)
            {
                for (int j = i + 1; j < n; j++)
                {
                    if (!live[i].isTrigger && !live[j].isTrigger)
                    {
                        continue;
                    }
                    // Only the world axis-aligned boxes are compared, so rotated boxes touch
                    // sooner than Unity's exact shape test allows.
                    if (min[i].x < max[j].x && min[j].x < max[i].x && min[i].y < max[j].y && min[j].y < max[i].y
                        && min[i].z < max[j].z && min[j].z < max[i].z)
                    {
                        var pair = ((Collider)live[i], (Collider)live[j]);
                        now.Add(pair);
                        calls.Add((pair.Item1, pair.Item2, _touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter"));
                    }
                }
            }
            _touching = now;

            // Messages go out after all overlaps are known; one that deactivates an object stops later ones to it.
            foreach (var (a, b, message) in calls)
            {
                Send(a, b, message);
                Send(b, a, message);
            }
        }

        static void Send(Collider to, Collider other, string message)
        {
            if (to && to.gameObject.activeInHierarchy)
            {
                foreach (MonoBehaviour b in to.gameObject.components.OfType<MonoBehaviour>().ToList())
                {
                    b.Send(message, other);
                }
            }
        }
    }
}
