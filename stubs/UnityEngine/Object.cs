// Stand-in for Unity's Object: a name, the fake null of a destroyed object, Instantiate, Destroy, FindObjectOfType.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string _name;
        internal bool destroyed;

        public virtual string name { get { return _name; } set { _name = value; } }

        static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        // Like Unity's Instantiate(original, parent): the clone keeps the original's local values under the parent.
        public static T Instantiate<T>(T original, Transform parent = null) where T : Object
        {
            return Engine.Clone(original, parent);
        }

        public static void Destroy(Object obj, float t = 0f) { Engine.Destroy(obj, t); }

        public static T FindObjectOfType<T>() where T : Object
        {
            var all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        // Components on active scene objects, in hierarchy order.
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var go in Engine.ActiveObjects())
                foreach (var c in go.components)
                    if (c is T t)
                        list.Add(t);
            return list.ToArray();
        }
    }
}
