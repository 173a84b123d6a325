// Stand-in for DOTween's tweens, sequences, their settings and DOTween.Sequence, run on the engine clock.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    // OutQuad is the ease of a tween that SetEase was not called on.
    public enum Ease { Linear, InSine, OutSine, InOutSine, OutQuad, OutExpo, InOutExpo, OutElastic }

    public enum LoopType { Restart, Yoyo, Incremental }

    public enum PathType { CatmullRom }

    public enum PathMode { Full3D }

    public enum AxisConstraint { Y }

    public static class DOTween
    {
        static readonly List<Tween> active = new List<Tween>();

        static DOTween() { Engine.Frame += Update; }

        public static Sequence Sequence() { return Add(new Sequence()); }

        internal static T Add<T>(T tween) where T : Tween
        {
            tween.createdFrame = Time.frameCount;
            active.Add(tween);
            return tween;
        }

        internal static void Remove(Tween tween) { active.Remove(tween); }

        internal static void Kill(object target)
        {
            foreach (var t in active)
                if (ReferenceEquals(t.target, target))
                    t.Kill();
        }

        // Tweens play by themselves from the frame after the one they were made in.
        static void Update()
        {
            foreach (var t in active.ToArray())
                if (!t.killed && t.createdFrame != Time.frameCount)
                    t.Step(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
            active.RemoveAll(t => t.killed);
        }
    }

    public class Tween
    {
        internal UnityEngine.Object target;
        internal float duration, amplitude, period;
        internal int createdFrame, loops = 1;
        internal bool unscaled, killed;
        internal Ease ease = Ease.OutQuad;
        internal LoopType loopType;
        internal TweenCallback onComplete;
        double elapsed;
        bool started;

        internal Tween(float duration) { this.duration = duration; }

        public void Kill() { killed = true; }

        internal bool Gone() { return (object)target != null && target == null; }

        // A tween whose target was destroyed stops without completing.
        internal void Step(float dt)
        {
            if (Gone())
                killed = true;
            else if (Advance(dt) >= 0 && !killed)
            {
                killed = true;
                Complete();
            }
        }

        internal void Complete()
        {
            try
            {
                onComplete?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // Moves the tween on by dt; returns the time left over once it has finished, else -1.
        internal virtual float Advance(float dt)
        {
            if (!started)
            {
                started = true;
                Begin();
            }
            elapsed += dt;
            double total = (double)duration * loops;
            bool done = loops >= 0 && elapsed + 1e-6 >= total;
            int loop = done ? loops - 1 : (int)(elapsed / duration);
            float p = done ? 1f : (float)(elapsed / duration - loop);
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
                p = 1f - p;
            Apply(Evaluate(p), loopType == LoopType.Incremental ? loop : 0);
            return done ? (float)Math.Max(0, elapsed - total) : -1f;
        }

        internal virtual void Begin() { }

        internal virtual void Apply(float p, int loop) { }

        float Evaluate(float t)
        {
            if (t <= 0f || t >= 1f)
                return t;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - Mathf.Cos(t * Mathf.PI / 2);
                case Ease.OutSine: return Mathf.Sin(t * Mathf.PI / 2);
                case Ease.InOutSine: return (1f - Mathf.Cos(t * Mathf.PI)) / 2;
                case Ease.OutExpo: return 1f - Pow2(-10 * t);
                case Ease.InOutExpo: return t < 0.5f ? Pow2(20 * t - 10) / 2 : 1f - Pow2(10 - 20 * t) / 2;
                case Ease.OutElastic:
                    // The period is in seconds.
                    float per = period > 0 ? period : duration * 0.3f, amp = Mathf.Max(amplitude, 1f);
                    float shift = per / (2 * Mathf.PI) * (float)Math.Asin(1 / amp);
                    return amp * Pow2(-10 * t) * Mathf.Sin((t * duration - shift) * 2 * Mathf.PI / per) + 1f;
                default: return t * (2f - t);
            }
        }

        static float Pow2(float x) { return (float)Math.Pow(2, x); }
    }

    // Moves a value (floats travel in x) from its start to its end; at(p) is the value at eased progress p.
    public sealed class Tweener : Tween
    {
        readonly Func<Vector3> getter;
        readonly Action<Vector3> setter;
        internal Vector3 start, end;
        internal Func<float, Vector3> at;
        bool fromSet;
        float lookAhead = -1f;

        internal Tweener(UnityEngine.Object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 end, float duration)
            : base(duration)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.end = end;
            at = p => start + (this.end - start) * p;
        }

        internal override void Begin()
        {
            if (!fromSet)
                start = getter();
        }

        // Each Incremental loop adds one whole change to the value.
        internal override void Apply(float p, int loop)
        {
            setter(at(p) + (at(1f) - at(0f)) * loop);
            if (lookAhead < 0)
                return;
            var dir = at(Mathf.Min(p + lookAhead, 1f)) - at(p);
            if (dir.sqrMagnitude > 1e-10f)
                ((Transform)target).rotation = Quaternion.LookRotation(dir);
        }

        // The given end becomes the start and the current value the end; the target jumps to the start now.
        public Tweener From()
        {
            fromSet = true;
            start = end;
            end = getter();
            setter(start);
            return this;
        }

        // Turns the path's transform toward the point lookAhead (a fraction of the path) further on.
        public Tweener SetLookAt(float lookAhead)
        {
            this.lookAhead = lookAhead;
            return this;
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<Tween> parts = new List<Tween>();
        int index;

        internal Sequence() : base(0f) { }

        public Sequence Append(Tween tween)
        {
            DOTween.Remove(tween);
            parts.Add(tween);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            parts.Add(new Tween(interval));
            return this;
        }

        // The parts run one after another, each starting with the time the one before left over.
        internal override float Advance(float dt)
        {
            for (; index < parts.Count; index++)
            {
                var part = parts[index];
                if (part.Gone())
                {
                    Kill();
                    return -1f;
                }
                dt = part.Advance(dt);
                if (dt < 0)
                    return -1f;
                part.Complete();
            }
            return dt;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween
        {
            t.ease = ease;
            t.amplitude = amplitude;
            t.period = period;
            return t;
        }

        // loops -1 repeats for ever.
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        // true runs the tween on unscaled time.
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.unscaled = isIndependentUpdate;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        // Tweens play by themselves, so this changes nothing.
        public static T Play<T>(this T t) where T : Tween { return t; }
    }
}
