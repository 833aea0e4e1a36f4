// Replacement for the DOTween tween library (namespaces DG.Tweening, DG.Tweening.Core), written
// from the game's calls: tweens really run on the engine stand-in's frames, on scaled time.
// Not DOTween's code.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public enum Ease { Unset, Linear, OutSine, OutQuad, OutCirc, OutBack }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast, FastBeyond360 }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Ignore, Full3D, TopDown2D, Sidescroller2D }

    public delegate void TweenCallback();

    /// <summary>
    /// One tween: after its delay it runs each loop over its duration, applying its eased value to
    /// its target; OnComplete follows the last loop. It belongs to its target and stops with it.
    /// </summary>
    public class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal Action begin;
        internal Action<float> apply;
        internal bool started;
        internal bool killed;
        float position;
        int completedLoops;

        /// <summary>Advances by dt seconds; true when the tween is over.</summary>
        internal bool Advance(float dt)
        {
            if (killed) return true;
            if (target is UnityEngine.Object o && o == null) return true;
            if (!started)
            {
                delay -= dt;
                if (delay > 0) return false;
                dt = -delay;
                started = true;
                begin?.Invoke();
            }
            if (duration <= 0)
            {
                if (loops == -1) { apply(EaseValue(1f)); return false; }
                Complete();
                return true;
            }
            position += dt;
            while (position >= duration)
            {
                completedLoops++;
                if (loops != -1 && completedLoops >= loops)
                {
                    Complete();
                    return true;
                }
                position -= duration;
            }
            float t = position / duration;
            if (loopType == LoopType.Yoyo && completedLoops % 2 == 1) t = 1f - t;
            apply(EaseValue(t));
            return false;
        }

        /// <summary>Jumps to the end value of the last loop and calls OnComplete.</summary>
        internal void Complete()
        {
            if (killed) return;
            killed = true;
            if (!started) { started = true; begin?.Invoke(); }
            int last = loops == -1 ? 0 : Math.Max(loops, 1) - 1;
            apply(EaseValue(loopType == LoopType.Yoyo && last % 2 == 1 ? 0f : 1f));
            if (onComplete != null)
            {
                try { onComplete(); }
                catch (Exception e) { UnityEngine.Debug.LogException(e); }
            }
        }

        float EaseValue(float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.OutSine: return Mathf.Sin(t * Mathf.PI / 2f);
                case Ease.OutCirc: return Mathf.Sqrt(1f - (t - 1f) * (t - 1f));
                case Ease.OutBack: t -= 1f; return t * t * ((s + 1f) * t + s) + 1f;
                default: return -t * (t - 2f);
            }
        }
    }

    public class Tweener : Tween { }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease == Ease.Unset ? Ease.OutQuad : ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops == 0 ? 1 : loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        static Tweener To<T>(object target, float duration, Func<T> from, Func<T, T, float, T> lerp, T to, Action<T> set)
        {
            T start = default(T);
            var tween = new Tweener { target = target, duration = duration };
            tween.begin = () => start = from();
            tween.apply = t => set(lerp(start, to, t));
            TweenRunner.Add(tween);
            return tween;
        }
        static Vector3 Lerp3(Vector3 a, Vector3 b, float t) { return Vector3.LerpUnclamped(a, b, t); }
        static float Lerp1(float a, float b, float t) { return Mathf.LerpUnclamped(a, b, t); }

        /// <summary>
        /// The snapping flag is ignored in this stub; DOTween rounds values to integers when it is
        /// true.
        /// </summary>
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return To(target, duration, () => target.localPosition, Lerp3, endValue, v => target.localPosition = v);
        }
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return To(target, duration, () => target.localPosition.x, Lerp1, endValue,
                v => target.localPosition = new Vector3(v, target.localPosition.y, target.localPosition.z));
        }
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return To(target, duration, () => target.localPosition.y, Lerp1, endValue,
                v => target.localPosition = new Vector3(target.localPosition.x, v, target.localPosition.z));
        }
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, duration, () => target.localScale, Lerp3, endValue, v => target.localScale = v);
        }

        /// <summary>Fast takes the shortest way round on each axis; FastBeyond360 goes to the exact angles.</summary>
        static Tweener Rotate(Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            Func<Vector3> from = () => target.localEulerAngles;
            Func<Vector3, Vector3, float, Vector3> lerp = (a, b, t) =>
            {
                if (mode == RotateMode.Fast) b = a + new Vector3(Delta(a.x, b.x), Delta(a.y, b.y), Delta(a.z, b.z));
                return Lerp3(a, b, t);
            };
            return To(target, duration, from, lerp, endValue, v => target.localEulerAngles = v);
        }
        static float Delta(float from, float to)
        {
            float d = Mathf.Repeat(to - from, 360f);
            return d > 180f ? d - 360f : d;
        }
        /// <summary>
        /// In this stub DORotate drives localEulerAngles, just as DOLocalRotate does; DOTween's
        /// DORotate tweens the world rotation.
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, endValue, duration, mode);
        }
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, endValue, duration, mode);
        }

        /// <summary>Moves through the waypoints from the current local position; CatmullRom curves through them.</summary>
        public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            var points = new List<Vector3>();
            Func<Vector3> from = () => { points.Clear(); points.Add(target.localPosition); points.AddRange(path); return target.localPosition; };
            Func<Vector3, Vector3, float, Vector3> lerp = (a, b, t) => PathPoint(points, t, pathType);
            return To(target, duration, from, lerp, path.Length > 0 ? path[path.Length - 1] : target.localPosition, v => target.localPosition = v);
        }
        static Vector3 PathPoint(List<Vector3> p, float t, PathType type)
        {
            int segments = p.Count - 1;
            if (segments <= 0) return p[0];
            float f = Mathf.Clamp01(t) * segments;
            int i = Math.Min((int)f, segments - 1);
            float u = f - i;
            if (type == PathType.Linear) return Lerp3(p[i], p[i + 1], u);
            Vector3 p0 = p[Math.Max(i - 1, 0)], p1 = p[i], p2 = p[i + 1], p3 = p[Math.Min(i + 2, segments)];
            float u2 = u * u, u3 = u2 * u;
            return 0.5f * ((2f * p1) + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * u2 + (3f * p1 - p0 - 3f * p2 + p3) * u3);
        }

        /// <summary>Moves to the world position in numJumps hops of height jumpPower.</summary>
        public static Tweener DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            numJumps = Math.Max(1, numJumps);
            Func<Vector3, Vector3, float, Vector3> lerp = (a, b, t) =>
            {
                float hop = t * numJumps - (float)Math.Floor(t * numJumps);
                if (t >= 1f) hop = 0f;
                return Lerp3(a, b, t) + new Vector3(0, jumpPower * 4f * hop * (1f - hop), 0);
            };
            return To(target, duration, () => target.position, lerp, endValue, v => target.position = v);
        }

        public static Tweener DOPivotX(this RectTransform target, float endValue, float duration)
        {
            return To(target, duration, () => target.pivot.x, Lerp1, endValue, v => target.pivot = new Vector2(v, target.pivot.y));
        }
        public static Tweener DOPivotY(this RectTransform target, float endValue, float duration)
        {
            return To(target, duration, () => target.pivot.y, Lerp1, endValue, v => target.pivot = new Vector2(target.pivot.x, v));
        }
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return To(target, duration, () => target.alpha, Lerp1, endValue, v => target.alpha = v);
        }
        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return To(target, duration, () => target.color, Color.LerpUnclamped, endValue, v => target.color = v);
        }
        public static Tweener DOOffset(this Material target, Vector2 endValue, float duration)
        {
            return To(target, duration, () => target.mainTextureOffset, (a, b, t) => a + (b - a) * t, endValue, v => target.mainTextureOffset = v);
        }

        public static int DOKill(this Component target, bool complete = false) { return TweenRunner.Kill(target, complete); }
        public static int DOKill(this Material target, bool complete = false) { return TweenRunner.Kill(target, complete); }
    }
}

namespace DG.Tweening.Core
{
    /// <summary>Runs every live tween once a frame, after the engine's Updates.</summary>
    public static class TweenRunner
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static bool hooked;

        internal static void Add(Tween tween)
        {
            if (!hooked)
            {
                hooked = true;
                UnityEngine.PlayerLoop.afterUpdate += Update;
            }
            tweens.Add(tween);
        }

        static void Update()
        {
            float dt = Time.deltaTime;
            foreach (var tween in tweens.ToArray())
            {
                bool over;
                try { over = tween.Advance(dt); }
                catch (Exception e) { UnityEngine.Debug.LogException(e); over = true; }
                if (over) tweens.Remove(tween);
            }
        }

        internal static int Kill(object target, bool complete)
        {
            int count = 0;
            foreach (var tween in tweens.ToArray())
            {
                if (!ReferenceEquals(tween.target, target) || tween.killed) continue;
                count++;
                tweens.Remove(tween);
                if (complete) tween.Complete();
                else tween.killed = true;
            }
            return count;
        }
    }
}
