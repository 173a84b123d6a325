// Stand-in for Unity's Component and Behaviour: a part of a GameObject; a Behaviour can be switched on and off.
namespace UnityEngine
{
    /// <summary>
    /// Each member forwards to the owning GameObject in go, and switching a Behaviour's enabled
    /// flag has Engine send Awake, OnEnable or OnDisable.
    /// </summary>
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public string tag { get { return go.tag; } }
        public override string name { get { return go.name; } set { go.name = value; } }

        public bool CompareTag(string tag) { return go.tag == tag; }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        internal bool enabledSelf = true;

        public bool enabled
        {
            get { return enabledSelf; }
            set
            {
                if (enabledSelf == value)
                    return;
                enabledSelf = value;
                if (this is MonoBehaviour b)
                    Engine.UpdateState(b);
            }
        }
    }
}
