// Stand-in for Unity's Animator: keeps its parameters and settings; with no controller it stays in a plain state, whose walk/run clip moves the root by the "Forward" parameter.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<int, object> parameters = new Dictionary<int, object>();

        public float speed = 1f;
        public bool applyRootMotion;

        // Metres a second that the root of a full-forward (run) clip covers; walking (Forward 0.5) covers half.
        const float RunSpeed = 5f;

        // This frame's root motion: along the character's forward, by the Forward parameter, the frame time and the speed.
        public Vector3 deltaPosition { get { return transform.forward * (GetFloat("Forward") * speed * RunSpeed * Time.deltaTime); } }

        // FNV-1a over the name: the same hash for the same name in every run.
        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (var c in name)
                hash = (hash ^ c) * 16777619;
            return (int)hash;
        }

        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        public void SetFloat(int id, float value) { parameters[id] = value; }

        // Moves the value toward the target as if it took dampTime to get there.
        public void SetFloat(string name, float value, float dampTime, float deltaTime)
        {
            var current = GetFloat(name);
            SetFloat(name, dampTime > 0 ? Mathf.Lerp(current, value, deltaTime / dampTime) : value);
        }

        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { parameters[id] = value; }
        public void SetInteger(string name, int value) { parameters[StringToHash(name)] = value; }

        public float GetFloat(string name) { return Get<float>(name); }
        public bool GetBool(string name) { return Get<bool>(name); }
        public int GetInteger(string name) { return Get<int>(name); }

        T Get<T>(string name)
        {
            object value;
            return parameters.TryGetValue(StringToHash(name), out value) && value is T t ? t : default(T);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
        public AnimatorClipInfo[] GetNextAnimatorClipInfo(int layerIndex) { return new AnimatorClipInfo[0]; }
    }

    public struct AnimatorStateInfo
    {
        public int fullPathHash;
        public float normalizedTime;

        public bool IsName(string name) { return fullPathHash != 0 && fullPathHash == Animator.StringToHash(name); }
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip;
    }

    public class AnimationClip : Object
    {
        public float length;
        public AnimationEvent[] events = new AnimationEvent[0];
    }

    public class AnimationEvent
    {
        public string functionName;
        public float time;
    }
}
