// Stand-in for Unity's colliders: shapes whose world bounds the physics queries test (rotation is ignored).
namespace UnityEngine
{
    /// <summary>
    /// World bounds come from each shape's local center and size, scaled per axis by the absolute
    /// lossy scale; unlike Unity, which scales a sphere's or capsule's radius by the largest axis
    /// scale, a non-uniform scale stretches their boxes axis by axis here.
    /// </summary>
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                s = new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
                return new Bounds(transform.position + Vector3.Scale(LocalCenter, s), Vector3.Scale(LocalSize, s));
            }
        }

        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        internal virtual Vector3 LocalSize { get { return Vector3.zero; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalSize { get { return size; } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalSize { get { return Vector3.one * (radius * 2f); } }
    }

    // Upright capsule (Unity's default Y direction).
    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;

        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalSize { get { return new Vector3(radius * 2f, Mathf.Max(height, radius * 2f), radius * 2f); } }
    }
}
