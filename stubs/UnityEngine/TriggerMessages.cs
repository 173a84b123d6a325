// Stand-in for Unity's trigger events: OnTriggerEnter/OnTriggerExit when collider bounds start or stop overlapping.
using System.Collections.Generic;

namespace UnityEngine
{
    static class TriggerMessages
    {
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Clear() { touching.Clear(); }

        // As in Unity: a pair counts when one collider is a trigger and one of the two has a Rigidbody.
        internal static void Step()
        {
            var colliders = new List<Collider>();
            foreach (var go in Engine.ActiveObjects())
                foreach (var c in go.components)
                    if (c is Collider collider && collider.enabled && go.activeInHierarchy)
                        colliders.Add(collider);
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var a = colliders[i];
                    var b = colliders[j];
                    if ((a.isTrigger || b.isTrigger) && (Body(a) != null || Body(b) != null) && Body(a) != Body(b) && Overlap(a.bounds, b.bounds))
                        now.Add((a, b));
                }
            foreach (var pair in now)
                if (!touching.Contains(pair))
                    Send(pair, "OnTriggerEnter");
            foreach (var pair in touching)
                if (!now.Contains(pair) && pair.Item1 && pair.Item2)
                    Send(pair, "OnTriggerExit");
            touching.Clear();
            touching.UnionWith(now);
        }

        static Rigidbody Body(Collider c)
        {
            for (var t = c.transform; t != null; t = t.parent)
            {
                var body = t.GetComponent<Rigidbody>();
                if (body != null)
                    return body;
            }
            return null;
        }

        /// <summary>
        /// Overlap compares the two colliders' axis-aligned bounds and counts boxes that only touch
        /// at a face or edge, while Unity tests the colliders' actual shapes, so rotated or non-box
        /// colliders can trigger here without touching.
        /// </summary>
        static bool Overlap(Bounds a, Bounds b)
        {
            return a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y && a.min.z <= b.max.z && a.max.z >= b.min.z;
        }

        static void Send((Collider, Collider) pair, string message)
        {
            Notify(pair.Item1, pair.Item2, message);
            Notify(pair.Item2, pair.Item1, message);
        }

        // The collider's own object hears it, and so does its Rigidbody's object when that is another one.
        static void Notify(Collider self, Collider other, string message)
        {
            var body = Body(self);
            Engine.SendTo(self.gameObject, message, other);
            if (body != null && body.gameObject != self.gameObject)
                Engine.SendTo(body.gameObject, message, other);
        }
    }
}
