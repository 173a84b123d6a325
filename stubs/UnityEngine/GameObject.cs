// Stand-in for Unity's GameObject: active state, tag, layer, the components it holds, and Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps components in a list whose first entry is always the transform, and has Engine send
    /// Awake, OnEnable and OnDisable when a component is added or the active flag changes, with
    /// child objects refreshed as well.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene, active = true;

        /// <summary>
        /// Any string is accepted as a tag here, whereas Unity throws when a tag not defined in its
        /// tag list is assigned.
        /// </summary>
        public string tag = "Untagged";
        /// <summary>
        /// Any integer is accepted as a layer here, whereas Unity only allows layers 0 to 31 and
        /// logs an error otherwise.
        /// </summary>
        public int layer;

        public GameObject(string name, params Type[] components)
            : this(name, true, Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            foreach (var t in components)
                if (!typeof(Transform).IsAssignableFrom(t))
                    AddComponent(t);
        }

        // inScene false makes a prefab: no messages, not found by Find or FindObjectOfType.
        internal GameObject(string name, bool inScene, bool rect)
        {
            this.name = name;
            this.inScene = inScene;
            Attach(rect ? new RectTransform() : new Transform());
            Engine.AddRoot(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { var p = transform.parent; return active && (p == null || p.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            active = value;
            Engine.Refresh(this);
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) && !(transform is RectTransform))
                return ReplaceTransform();
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is MonoBehaviour b)
                Engine.UpdateState(b);
            return c;
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            if (inScene && c is MonoBehaviour b)
                Engine.behaviours.Add(b);
        }

        RectTransform ReplaceTransform()
        {
            var old = transform;
            var rt = new RectTransform { go = this, _parent = old._parent, localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale };
            rt.children.AddRange(old.children);
            foreach (var c in rt.children)
                c._parent = rt;
            if (old._parent != null)
                old._parent.children[old._parent.children.IndexOf(old)] = rt;
            components[0] = rt;
            old.destroyed = true;
            return rt;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (c is T t)
                    return t;
            return default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(transform, list, includeInactive);
            return list.ToArray();
        }

        static void Collect<T>(Transform t, List<T> list, bool includeInactive)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy)
                return;
            foreach (var c in t.gameObject.components)
                if (c is T x)
                    list.Add(x);
            foreach (var child in t.children)
                Collect(child, list, includeInactive);
        }

        // An active scene object by name, or by path "a/b/c" ("/a/..." starts at a root).
        public static GameObject Find(string name)
        {
            var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (var go in Engine.ActiveObjects())
            {
                if (go.name != parts[0] || name.StartsWith("/") && go.transform.parent != null)
                    continue;
                var t = parts.Length == 1 ? go.transform : go.transform.Find(parts[1]);
                if (t != null && t.gameObject.activeInHierarchy)
                    return t.gameObject;
            }
            return null;
        }
    }
}
