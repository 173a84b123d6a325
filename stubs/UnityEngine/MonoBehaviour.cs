// Stand-in for Unity's MonoBehaviour, coroutines and their yield instructions, run on the engine clock.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        // awoken: Awake sent; live: OnEnable sent and no OnDisable since; started: Start sent.
        internal bool awoken, live, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
                routine.done = true;
        }

        public void StopAllCoroutines() { Engine.StopCoroutines(this); }
        public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time, 0f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.Invoke(this, methodName, time, repeatRate); }
        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object wait;
        double until;
        int frame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Ready()
        {
            switch (wait)
            {
                case null: return Time.frameCount > frame;
                case WaitForSeconds _: return Engine.time >= until - 1e-6;
                case WaitForSecondsRealtime _: return Engine.unscaledTime >= until - 1e-6;
                case Coroutine c: return c.done;
            }
            // When the yielded value matches none of the cases above, the coroutine waits on its
            // bool isDone property if it has one, so a request can be yielded directly. Unity
            // instead resumes after one frame for a value it does not recognise.
            var isDone = wait.GetType().GetProperty("isDone");
            return isDone != null && isDone.PropertyType == typeof(bool) ? (bool)isDone.GetValue(wait) : Time.frameCount > frame;
        }

        // Runs to the next yield; a nested IEnumerator runs first, and its parent resumes when it ends.
        internal void Step()
        {
            while (!done)
            {
                var e = stack.Peek();
                bool more;
                try
                {
                    more = e.MoveNext();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    done = true;
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    done = stack.Count == 0;
                    continue;
                }
                wait = e.Current;
                if (wait is IEnumerator inner)
                {
                    stack.Push(inner);
                    continue;
                }
                frame = Time.frameCount;
                if (wait is WaitForSeconds w)
                    until = Engine.time + w.seconds;
                else if (wait is WaitForSecondsRealtime r)
                    until = Engine.unscaledTime + r.seconds;
                return;
            }
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float time) { seconds = time; }
    }
}
