// A small working replacement for DOTween, which can't be had here, written from the scripts'
// calls only. Tweens advance once a frame, with scaled time, from a hidden MonoBehaviour of their
// own. A tween reads its start value when it starts (after its delay); at its end OnComplete runs
// and it is killed. The settings do nothing on a null tween.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        InQuad,
        OutQuad,
        OutSine,
        InOutSine
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum RotateMode
    {
        Fast
    }

    public class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal float elapsed;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool paused;
        internal bool started;
        internal bool complete;
        internal bool killed;
        internal TweenCallback onComplete;
        internal TweenCallback onUpdate;
        internal Action begin;
        internal Action<float> apply;

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InQuad:
                    return t * t;
                case Ease.OutSine:
                    return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine:
                    return (float)(1 - Math.Cos(t * Math.PI)) / 2;
                default:
                    return t * (2 - t);
            }
        }

        internal void Advance(float dt)
        {
            if (killed || paused || complete)
            {
                return;
            }
            elapsed += dt;
            if (elapsed < delay)
            {
                return;
            }
            if (!started)
            {
                started = true;
                begin();
            }
            float t = elapsed - delay;
            bool done = loops >= 0 && t >= duration * Math.Max(loops, 1);
            int cycle = duration > 0 ? (int)(t / duration) : 0;
            float local = duration > 0 ? t / duration - cycle : 1;
            if (done)
            {
                cycle = Math.Max(loops, 1) - 1;
                local = 1;
            }
            if (loopType == LoopType.Yoyo && cycle % 2 == 1)
            {
                local = 1 - local;
            }
            apply(Evaluate(ease, local));
            if (onUpdate != null)
            {
                onUpdate();
            }
            if (done)
            {
                Finish();
            }
        }

        internal void Finish()
        {
            complete = true;
            if (onComplete != null)
            {
                onComplete();
            }
            killed = true;
        }
    }

    public class Tweener : Tween
    {
    }

    /// <summary>
    /// Nothing can be added to a Sequence in this stub, while DOTween's sequences chain tweens
    /// through Append, Join and Insert.
    /// </summary>
    public class Sequence : Tween
    {
    }

    class DOTweenComponent : MonoBehaviour
    {
        internal List<Tween> tweens = new List<Tween>();

        void Update()
        {
            foreach (Tween t in tweens.ToArray())
            {
                var o = t.target as UnityEngine.Object;
                if (!ReferenceEquals(o, null) && !o)
                {
                    t.killed = true;
                }
                t.Advance(Time.deltaTime);
            }
            tweens.RemoveAll(t => t.killed);
        }
    }

    public static class DOTween
    {
        static DOTweenComponent runner;

        internal static Tweener Make(object target, float duration, Action begin, Action<float> apply)
        {
            if (runner == null)
            {
                runner = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
            }
            var tween = new Tweener { target = target, duration = duration, begin = begin, apply = apply };
            runner.tweens.Add(tween);
            return tween;
        }

        internal static void KillTarget(object target)
        {
            if (runner != null)
            {
                runner.tweens.ForEach(t => t.killed |= t.target == target);
            }
        }

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            return To(null, getter, setter, endValue, duration);
        }

        public static Tweener To(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            return To(null, getter, setter, endValue, duration);
        }

        /// <summary>With a target, DOKill on it kills the tween.</summary>
        internal static Tweener To(object target, Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            float from = 0;
            return Make(target, duration, () => from = getter(), e => setter(from + (endValue - from) * e));
        }

        internal static Tweener To(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return Make(target, duration, () => from = getter(), e => setter(Vector3.LerpUnclamped(from, endValue, e)));
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null) t.ease = ease;
            return t;
        }

        /// <summary>-1 loops for ever.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t != null)
            {
                t.loops = loops;
                t.loopType = loopType;
            }
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null) t.delay = delay;
            return t;
        }

        /// <summary>The scripts only ask for the default: a tween is killed at its end.</summary>
        public static T SetAutoKill<T>(this T t, bool autoKill = true) where T : Tween
        {
            // autoKill false changes nothing here; in DOTween it keeps the finished tween alive so
            // it can be replayed.
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onUpdate = action;
            return t;
        }

        /// <summary>The scripts never ask to complete the tween first.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null)
            {
                // The complete flag is ignored and the tween stops where it is; DOTween given true
                // first sends the tween to its end and runs OnComplete.
                t.killed = true;
            }
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null) t.paused = true;
            return t;
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && !t.killed && !t.paused && !t.complete;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        {
            // snapping is ignored here; DOTween given true rounds the values to whole numbers.
            return DOTween.To(t, () => t.localPosition, v => t.localPosition = v, endValue, duration);
        }

        static Tweener Axis(Transform t, int axis, float endValue, float duration)
        {
            return DOTween.To(t, () => t.localPosition[axis], v =>
            {
                Vector3 p = t.localPosition;
                p[axis] = v;
                t.localPosition = p;
            }, endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration)
        {
            return Axis(t, 0, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration)
        {
            return Axis(t, 1, endValue, duration);
        }

        public static Tweener DOLocalMoveZ(this Transform t, float endValue, float duration)
        {
            return Axis(t, 2, endValue, duration);
        }

        /// <summary>Fast: the shortest way round.</summary>
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Quaternion from = Quaternion.identity;
            return DOTween.Make(t, duration, () => from = t.localRotation, e => t.localRotation = Quaternion.Slerp(from, Quaternion.Euler(endValue), e));
        }

        public static Tweener DOLookAt(this Transform t, Vector3 towards, float duration)
        {
            Quaternion from = Quaternion.identity, to = Quaternion.identity;
            return DOTween.Make(t, duration, () =>
            {
                from = t.rotation;
                to = towards == t.position ? from : Quaternion.LookRotation(towards - t.position);
            }, e => t.rotation = Quaternion.Slerp(from, to, e));
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return DOTween.To(t, () => t.localScale, v => t.localScale = v, endValue, duration);
        }

        /// <summary>Kills the tweens of this transform.</summary>
        public static void DOKill(this Transform t)
        {
            DOTween.KillTarget(t);
        }

        public static Tweener DOFade(this Image image, float endValue, float duration)
        {
            return DOTween.To(image, () => image.color.a, a =>
            {
                Color c = image.color;
                c.a = a;
                image.color = c;
            }, endValue, duration);
        }
    }
}
