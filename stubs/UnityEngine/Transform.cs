// Stand-in for Unity's Transform and RectTransform: the hierarchy and local/world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        World,
        Self
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return _parent; } set { SetParent(value); } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public Transform root
        {
            get
            {
                var t = this;
                while (t._parent != null)
                    t = t._parent;
                return t;
            }
        }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
            set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 lossyScale { get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); } }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 TransformPoint(Vector3 point)
        {
            point = localPosition + localRotation * Vector3.Scale(localScale, point);
            return _parent == null ? point : _parent.TransformPoint(point);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            if (_parent != null)
                point = _parent.InverseTransformPoint(point);
            return Divide(Quaternion.Inverse(localRotation) * (point - localPosition), localScale);
        }

        public Vector3 InverseTransformDirection(Vector3 direction) { return Quaternion.Inverse(rotation) * direction; }

        public void Translate(Vector3 translation, Space relativeTo = Space.Self)
        {
            position += relativeTo == Space.World ? translation : rotation * translation;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle) { localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle); }

        static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        }

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            if (parent == _parent)
                return;
            var pos = position;
            var rot = rotation;
            var scale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            Detach();
            _parent = parent;
            if (parent != null)
                parent.children.Add(this);
            else
                Engine.AddRoot(gameObject);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                localScale = parent == null ? scale : Divide(scale, parent.lossyScale);
            }
            if (wasActive != gameObject.activeInHierarchy)
                Engine.Refresh(gameObject);
        }

        internal void Detach()
        {
            if (_parent != null)
                _parent.children.Remove(this);
            else
                Engine.RemoveRoot(gameObject);
            _parent = null;
        }

        public void SetAsFirstSibling()
        {
            // A root is left where it is here, while Unity also reorders root objects in the
            // scene.
            if (_parent == null)
                return;
            _parent.children.Remove(this);
            _parent.children.Insert(0, this);
        }

        // Direct children by name, or a path "a/b"; inactive ones too.
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
                if ((t = t.children.Find(c => c.name == part)) == null)
                    return null;
            return t;
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Vector2 anchoredPosition
        {
            // Reads and writes localPosition directly here, while Unity measures anchoredPosition
            // from the anchors, so the two can differ.
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        /// <summary>
        /// Centred as if the pivot were always (0.5, 0.5) and sizeDelta were the whole size, while
        /// Unity's rect also depends on the anchors and the actual pivot.
        /// </summary>
        public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
    }
}
