// Stand-in for DOTween's shortcut extensions (DOMove, DOFade, DOPath, DOKill, ...) on transforms and UI graphics.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// Kills every active tween whose target is this component. This stub returns nothing,
        /// where DOTween's DOKill returns how many tweens it killed.
        /// </summary>
        public static void DOKill(this Component target) { DOTween.Kill(target); }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return To(target, () => target.color.a, a =>
            {
                var c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, () => target.localScale, v => target.localScale = v, endValue, duration));
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return To(target, () => target.position.x, x =>
            {
                var p = target.position;
                p.x = x;
                target.position = p;
            }, endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return To(target, () => target.position.y, y =>
            {
                var p = target.position;
                p.y = y;
                target.position = p;
            }, endValue, duration);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return To(target, () => target.anchoredPosition.y, y =>
            {
                var p = target.anchoredPosition;
                p.y = y;
                target.anchoredPosition = p;
            }, endValue, duration);
        }

        // Moves by deltas, so it adds up with other tweens on the same position.
        public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration)
        {
            var moved = Vector3.zero;
            return DOTween.Add(new Tweener(target, () => Vector3.zero, v =>
            {
                target.localPosition += v - moved;
                moved = v;
            }, byValue, duration));
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return Rotate(target, () => target.localRotation.eulerAngles, v => target.localRotation = Quaternion.Euler(v), endValue, duration);
        }

        // AxisConstraint.Y turns the transform about the Y axis only.
        public static Tweener DOLookAt(this Transform target, Vector3 towards, float duration, AxisConstraint axisConstraint)
        {
            var now = target.rotation.eulerAngles;
            var end = new Vector3(now.x, Quaternion.LookRotation(towards - target.position).eulerAngles.y, now.z);
            return Rotate(target, () => target.rotation.eulerAngles, v => target.rotation = Quaternion.Euler(v), end, duration);
        }

        // Straight segments from the current position through the waypoints, at even speed; pathType,
        // pathMode and resolution change nothing here.
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType, PathMode pathMode, int resolution)
        {
            var t = new Tweener(target, () => target.position, v => target.position = v, path[path.Length - 1], duration);
            t.at = p => PointOnPath(t.start, path, p);
            return DOTween.Add(t);
        }

        static Tweener To(UnityEngine.Object target, Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, () => new Vector3(getter(), 0, 0), v => setter(v.x), new Vector3(endValue, 0, 0), duration));
        }

        // Euler angles, each the short way round.
        static Tweener Rotate(Transform target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            var t = new Tweener(target, getter, setter, endValue, duration);
            t.at = p =>
            {
                var d = t.end - t.start;
                return t.start + new Vector3(Short(d.x), Short(d.y), Short(d.z)) * p;
            };
            return DOTween.Add(t);
        }

        static float Short(float angle) { return angle - 360f * (float)Math.Round(angle / 360f); }

        static Vector3 PointOnPath(Vector3 first, Vector3[] path, float p)
        {
            float length = 0;
            var from = first;
            foreach (var point in path)
            {
                length += Vector3.Distance(from, point);
                from = point;
            }
            float left = p * length;
            from = first;
            foreach (var point in path)
            {
                float step = Vector3.Distance(from, point);
                if (left <= step && step > 0)
                    return from + (point - from) * (left / step);
                left -= step;
                from = point;
            }
            return from;
        }
    }
}
