// Stand-in for Unity's physics queries: rays and sphere casts against the world bounds of active colliders.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        UseGlobal,
        Ignore
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;

        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return SphereCast(ray, 0f, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            // Unity's RaycastAll promises no order for its hits, but here they come sorted nearest
            // first. Code that relies on this order will behave differently in Unity.
            return Cast(ray, 0f, maxDistance, layerMask, queryTriggerInteraction).ToArray();
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo,
            float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return SphereCast(new Ray(origin, direction), radius, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var hits = Cast(ray, radius, maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
            return hits.Count > 0;
        }

        // All hits along the ray, nearest first. The sphere is swept as a ray against each collider's
        // bounds grown by the radius; as in Unity, a collider that already holds the start is not hit.
        static List<RaycastHit> Cast(Ray ray, float radius, float maxDistance, int layerMask, QueryTriggerInteraction query)
        {
            var hits = new List<RaycastHit>();
            foreach (var go in Engine.ActiveObjects())
                foreach (var component in go.components)
                {
                    var collider = component as Collider;
                    if (collider == null || !collider.enabled || (layerMask & (1 << go.layer)) == 0
                        || (collider.isTrigger && query == QueryTriggerInteraction.Ignore))
                        continue;
                    var bounds = collider.bounds;
                    float distance;
                    Vector3 normal;
                    if (Enter(ray, bounds.min - Vector3.one * radius, bounds.max + Vector3.one * radius, out distance, out normal)
                        && distance <= maxDistance)
                        hits.Add(new RaycastHit
                        {
                            point = ray.GetPoint(distance) - normal * radius,
                            normal = normal,
                            distance = distance,
                            collider = collider
                        });
                }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        // Slab test: the distance at which the ray enters the box and the face normal there.
        static bool Enter(Ray ray, Vector3 min, Vector3 max, out float distance, out Vector3 normal)
        {
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            normal = Vector3.zero;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = Axis(ray.origin, axis), d = Axis(ray.direction, axis), lo = Axis(min, axis), hi = Axis(max, axis);
                if (Mathf.Abs(d) < 1e-8f)
                {
                    if (o < lo || o > hi)
                    {
                        distance = 0;
                        return false;
                    }
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                if (t1 > t2)
                {
                    var t = t1;
                    t1 = t2;
                    t2 = t;
                }
                if (t1 > enter)
                {
                    enter = t1;
                    float side = d > 0 ? -1f : 1f;
                    normal = new Vector3(axis == 0 ? side : 0, axis == 1 ? side : 0, axis == 2 ? side : 0);
                }
                exit = Mathf.Min(exit, t2);
            }
            distance = enter;
            return enter >= 0 && enter <= exit;
        }

        static float Axis(Vector3 v, int axis) { return axis == 0 ? v.x : axis == 1 ? v.y : v.z; }
    }
}
