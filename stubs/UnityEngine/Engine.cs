// Stand-in for the Unity player loop: the scene, the engine clock, messages, coroutines, Invoke and deferred Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Runs frames by hand: Tick splits the seconds into at most 2000 equal steps, each running
    /// Start, FixedUpdate, physics, triggers, Update, OnAnimatorMove, Invoke, coroutines, the Frame
    /// event and LateUpdate, then due destroys; scaled and unscaled time always advance together
    /// here.
    /// </summary>
    public static class Engine
    {
        sealed class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public double due;
            public float rate;
            public bool cancelled;
        }

        public static float FrameTime = 0.05f;
        public static string PersistentDataPath = Path.GetFullPath("save");
        public static string ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static readonly List<string> OpenedUrls = new List<string>();
        public static event Action Frame;

        internal static double time, unscaledTime;
        internal static float deltaTime, unscaledDeltaTime;
        internal static int frameCount, quiet;
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<(Object obj, double at)> destroys = new List<(Object, double)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        // The scene's root objects in creation order (an object moved to the root goes last).
        public static IReadOnlyList<GameObject> Roots { get { return roots; } }

        /// <summary>
        /// Marks every object destroyed without sending OnDisable or OnDestroy, unlike a Unity
        /// scene unload, which sends both before the objects go away.
        /// </summary>
        public static void Reset()
        {
            foreach (var go in AllObjects())
            {
                go.destroyed = true;
                foreach (var c in go.components)
                    c.destroyed = true;
            }
            roots.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            time = unscaledTime = 0;
            deltaTime = unscaledDeltaTime = 0;
            frameCount = 0;
            Resources.cache.Clear();
            TriggerMessages.Clear();
            PlayerPrefs.Unload();
            OpenedUrls.Clear();
        }

        public static void Tick(float seconds)
        {
            if (seconds <= 0)
            {
                Flush();
                return;
            }
            int frames = Math.Min(2000, Math.Max(1, (int)Math.Round(seconds / FrameTime)));
            for (int i = 0; i < frames; i++)
                Step(seconds / frames);
        }

        public static void Flush()
        {
            RunStarts();
            ProcessDestroys();
        }

        public static void SendToAll(string message, params object[] args)
        {
            foreach (var b in behaviours.ToArray())
                if (!b.destroyed && b.gameObject.activeInHierarchy)
                    Send(b, message, args);
        }

        internal static void SendTo(GameObject go, string message, params object[] args)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour b && b.live && !b.destroyed)
                    Send(b, message, args);
        }

        public static void Quit()
        {
            SendToAll("OnApplicationQuit");
            PlayerPrefs.Save();
        }

        static void Step(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt;
            time += deltaTime;
            RunStarts();
            // Unity runs FixedUpdate on its own fixed timestep, zero or more times per frame; here
            // it runs exactly once each frame with that frame's delta, and physics steps by the
            // same amount.
            Broadcast("FixedUpdate");
            Rigidbody.Step(deltaTime);
            TriggerMessages.Step();
            Broadcast("Update");
            foreach (var b in behaviours.ToArray())
                if (b.live && b.started && !b.destroyed && b.GetComponent<Animator>() != null)
                    Send(b, "OnAnimatorMove");
            RunInvokes();
            foreach (var c in coroutines.ToArray())
                if (!c.done && c.Ready())
                    c.Step();
            coroutines.RemoveAll(c => c.done);
            if (Frame != null)
                foreach (Action handler in Frame.GetInvocationList())
                    try
                    {
                        handler();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
            Broadcast("LateUpdate");
            ProcessDestroys();
        }

        static void RunStarts()
        {
            for (bool again = true; again;)
            {
                again = false;
                foreach (var b in behaviours.ToArray())
                    if (b.live && !b.started && !b.destroyed)
                    {
                        b.started = again = true;
                        Send(b, "Start");
                    }
            }
        }

        static void Broadcast(string message)
        {
            foreach (var b in behaviours.ToArray())
                if (b.live && b.started && !b.destroyed)
                    Send(b, message);
        }

        static void Send(MonoBehaviour b, string message, params object[] args)
        {
            var m = FindMethod(b.GetType(), message, args.Length);
            if (m != null)
                Call(b, m, args);
        }

        static void Call(object target, MethodInfo m, params object[] args)
        {
            try
            {
                m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        // A message method of the type or its bases, private or public, looked up once per type.
        static MethodInfo FindMethod(Type type, string name, int argc)
        {
            if (methods.TryGetValue((type, name, argc), out var found))
                return found;
            for (var t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == argc)
                    {
                        found = m;
                        break;
                    }
            return methods[(type, name, argc)] = found;
        }

        // Sends Awake, OnEnable and OnDisable as the behaviour's object and enabled flag now require.
        internal static void UpdateState(MonoBehaviour b)
        {
            var go = b.gameObject;
            if (quiet > 0 || b.destroyed || !go.inScene)
                return;
            if (go.activeInHierarchy && !b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            bool live = go.activeInHierarchy && b.enabled;
            if (live && !b.live)
            {
                b.live = true;
                Send(b, "OnEnable");
            }
            else if (!live && b.live)
            {
                b.live = false;
                Send(b, "OnDisable");
            }
            if (!go.activeInHierarchy)
                StopCoroutines(b);
        }

        internal static void Refresh(GameObject go)
        {
            if (quiet > 0 || !go.inScene)
                return;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour b)
                    UpdateState(b);
            foreach (var t in go.transform.children.ToArray())
                Refresh(t.gameObject);
        }

        internal static void AddRoot(GameObject go)
        {
            if (go.inScene)
                roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go) { roots.Remove(go); }

        internal static IEnumerable<GameObject> ActiveObjects() { return Walk(true); }
        static IEnumerable<GameObject> AllObjects() { return Walk(false); }

        static IEnumerable<GameObject> Walk(bool activeOnly)
        {
            var stack = new Stack<Transform>();
            for (int i = roots.Count - 1; i >= 0; i--)
                stack.Push(roots[i].transform);
            while (stack.Count > 0)
            {
                var t = stack.Pop();
                if (activeOnly && !t.gameObject.activeSelf)
                    continue;
                yield return t.gameObject;
                for (int i = t.children.Count - 1; i >= 0; i--)
                    stack.Push(t.children[i]);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.inScene || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, routine);
            coroutines.Add(c);
            c.Step();
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var c in coroutines)
                if (c.owner == (object)owner)
                    c.done = true;
        }

        internal static void Invoke(MonoBehaviour target, string method, float delay, float rate)
        {
            invokes.Add(new Invocation { target = target, method = method, due = time + delay, rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            foreach (var i in invokes)
                if (i.target == (object)target && i.method == method)
                    i.cancelled = true;
        }

        // Due calls run once a frame; a repeating one is then due rate seconds later. They go on while the object is inactive.
        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (i.cancelled || i.due > time + 1e-6)
                    continue;
                i.cancelled = i.rate <= 0 || i.target.destroyed;
                i.due += i.rate;
                if (i.target.destroyed)
                    continue;
                var m = FindMethod(i.target.GetType(), i.method, 0);
                if (m == null)
                    Debug.LogError("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called.");
                else
                    Call(i.target, m);
            }
            invokes.RemoveAll(i => i.cancelled);
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (obj)
                destroys.Add((obj, time + delay));
        }

        static void ProcessDestroys()
        {
            for (int pass = 0; pass < 100; pass++)
            {
                var due = destroys.FindAll(d => d.at <= time + 1e-6);
                if (due.Count == 0)
                    break;
                destroys.RemoveAll(d => d.at <= time + 1e-6);
                foreach (var d in due)
                    DestroyNow(d.obj);
            }
            behaviours.RemoveAll(b => b.destroyed);
        }

        // OnDisable to every live behaviour, then OnDestroy to every awoken one, then detach and mark destroyed.
        static void DestroyNow(Object obj)
        {
            // Destroying a Transform is silently ignored here, whereas Unity refuses it and logs
            // an error telling you to destroy the GameObject instead.
            if (obj.destroyed || obj is Transform)
                return;
            var go = obj as GameObject;
            bool whole = go is GameObject;
            var parts = whole ? go.GetComponentsInChildren<Component>(true) : obj is Component one ? new[] { one } : null;
            if (parts == null)
            {
                obj.destroyed = true;
                return;
            }
            foreach (var c in parts)
                if (c is MonoBehaviour b && b.live)
                {
                    b.live = false;
                    Send(b, "OnDisable");
                }
            foreach (var c in parts)
                if (c is MonoBehaviour b && b.awoken)
                    Send(b, "OnDestroy");
            if (whole)
                go.transform.Detach();
            else
                parts[0].go.components.Remove(parts[0]);
            foreach (var c in parts)
            {
                c.destroyed = true;
                c.go.destroyed |= whole;
            }
        }

        internal static T Clone<T>(T original, Transform parent) where T : Object
        {
            var source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
                throw new ArgumentException("Instantiate here clones GameObjects and components only: " + original);
            var map = new Dictionary<Object, Object>();
            GameObject root;
            quiet++;
            try
            {
                root = CloneTree(source, map);
                foreach (var pair in map)
                    if (pair.Key is Component && !(pair.Key is Transform))
                        CopyFields(pair.Key, pair.Value, map, 0);
                root.name = source.name + "(Clone)";
                if (parent != null)
                    root.transform.SetParent(parent, false);
                else
                {
                    root.transform.position = source.transform.position;
                    root.transform.rotation = source.transform.rotation;
                }
            }
            finally
            {
                quiet--;
            }
            Refresh(root);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, true, source.transform is RectTransform) { tag = source.tag, layer = source.layer, active = source.active };
            map[source] = go;
            var from = source.transform;
            var to = go.transform;
            map[from] = to;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            if (from is RectTransform rect)
                ((RectTransform)to).sizeDelta = rect.sizeDelta;
            foreach (var c in source.components)
            {
                if (c is Transform)
                    continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b)
                    ((Behaviour)copy).enabledSelf = b.enabledSelf;
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (var child in from.children)
                CloneTree(child.gameObject, map).transform.SetParent(to, false);
            return go;
        }

        // Unity's serialization rule: public or [SerializeField] fields of serializable types; others keep the clone's own value.
        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            for (var t = from.GetType(); t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType))
                        f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map, depth));
        }

        static bool Serializable(Type t)
        {
            // Arrays and lists of arrays or lists count as serializable here, though Unity skips
            // nested collections, and every struct qualifies, whereas Unity needs [Serializable]
            // on a user-defined struct.
            if (t.IsArray)
                return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return Serializable(t.GetGenericArguments()[0]);
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");
        }

        // References into the cloned hierarchy point at the clone; arrays, lists and [Serializable] classes are copied.
        static object CopyValue(object v, Type type, Dictionary<Object, Object> map, int depth)
        {
            // A null [Serializable] class field stays null in the clone; Unity's serializer gives
            // such a field a fresh default instance instead.
            if (v == null || v is string || type.IsValueType)
                return v;
            if (v is Object o)
                return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (v is IList list)
            {
                var element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var copy = type.IsArray ? Array.CreateInstance(element, list.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < list.Count; i++)
                    if (type.IsArray)
                        copy[i] = CopyValue(list[i], element, map, depth);
                    else
                        copy.Add(CopyValue(list[i], element, map, depth));
                return copy;
            }
            if (depth >= 10)
                return null;
            object r;
            try
            {
                r = Activator.CreateInstance(v.GetType(), true);
            }
            catch (MissingMethodException)
            {
                r = RuntimeHelpers.GetUninitializedObject(v.GetType());
            }
            CopyFields(v, r, map, depth + 1);
            return r;
        }
    }
}
