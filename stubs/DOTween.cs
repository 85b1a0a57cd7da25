// Stand-in for DOTween (DG.Tweening): real tweens driven by the engine's frames, with the members the scripts use.
// A tween captures its start value when its delay is over, eases toward its end value over its duration on scaled
// time (unscaled with SetUpdate(true)), then calls OnComplete. A tween whose target is destroyed stops.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Only five eases exist here, where DOTween defines many more; OutQuad, the default ease in
    /// both, is the fallback branch of Evaluate.
    /// </summary>
    public enum Ease { Linear, OutSine, InOutSine, OutQuad, InOutCubic }
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public class Tween
    {
        internal object id, target;
        internal float duration, delay, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal bool unscaled, started, killed;
        internal TweenCallback onComplete;
        internal Action begin;
        internal Action<float> apply;

        internal static float Evaluate(Ease e, float t)
        {
            const float PI = (float)Math.PI;
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.OutSine: return (float)Math.Sin(t * PI / 2);
                case Ease.InOutSine: return -((float)Math.Cos(PI * t) - 1) / 2;
                case Ease.InOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - (float)Math.Pow(-2 * t + 2, 3) / 2;
                default: return t * (2 - t);
            }
        }
    }
    public class Tweener : Tween { }

    public static class DOTween
    {
        static readonly List<Tween> sTweens = new List<Tween>();

        internal static Tweener Make<T>(object target, DOGetter<T> getter, DOSetter<T> setter, T end, float duration, Func<T, T, float, T> lerp)
        {
            Tweener tw = new Tweener { target = target, duration = duration };
            T from = default(T);
            tw.begin = () => from = getter();
            tw.apply = k => setter(lerp(from, end, k));
            sTweens.Add(tw);
            return tw;
        }
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Make(null, getter, setter, endValue, duration, (a, b, k) => a + (b - a) * k);
        }
        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Make(null, getter, setter, endValue, duration, (a, b, k) => (int)Math.Round(a + (b - a) * k));
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (Tween t in sTweens.ToArray())
                if (!t.killed && (Equals(t.id, targetOrId) || ReferenceEquals(t.target, targetOrId))) { Finish(t, complete); n++; }
            return n;
        }
        public static int KillAll(bool complete = false)
        {
            Tween[] all = sTweens.ToArray();
            foreach (Tween t in all) Finish(t, complete);
            return all.Length;
        }
        static void Finish(Tween t, bool complete)
        {
            if (t.killed) return;
            t.killed = true;
            sTweens.Remove(t);
            if (complete)
            {
                Guard(() => { if (!t.started) t.begin(); t.apply(1f); });
                if (t.onComplete != null) Guard(() => t.onComplete());
            }
        }
        // A tween's exception is logged and the tween killed, as DOTween's safe mode does.
        static bool Guard(Action a)
        {
            try { a(); return true; } catch (Exception e) { Debug.LogException(e); return false; }
        }

        // One engine frame: called by the stand-in's player loop.
        internal static void Update()
        {
            foreach (Tween t in sTweens.ToArray())
            {
                if (t.killed) continue;
                if (t.target is UnityEngine.Object o && o == null) { t.killed = true; sTweens.Remove(t); continue; }
                float dt = t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
                if (t.delay > 0)
                {
                    t.delay -= dt;
                    if (t.delay > 0) continue;
                    dt = -t.delay; t.delay = 0;
                }
                if (!t.started) { t.started = true; if (!Guard(t.begin)) { Finish(t, false); continue; } }
                t.elapsed += dt;
                float k = t.duration <= 0 ? 1f : Math.Min(1f, t.elapsed / t.duration);
                if (!Guard(() => t.apply(Tween.Evaluate(t.ease, k)))) { Finish(t, false); continue; }
                if (k >= 1f)
                {
                    t.killed = true;
                    sTweens.Remove(t);
                    if (t.onComplete != null) Guard(() => t.onComplete());
                }
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        static Vector3 Lerp(Vector3 a, Vector3 b, float k) { return a + (b - a) * k; }
        /// <summary>
        /// snapping is ignored here and in the three moves below, unlike DOTween, which rounds the
        /// tweened values to whole numbers when it is true.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.Make(t, () => t.position, v => t.position = v, endValue, duration, Lerp);
        }
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.Make(t, () => t.localPosition, v => t.localPosition = v, endValue, duration, Lerp);
        }
        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Make(t, () => t.localPosition.x, x => t.localPosition = new Vector3(x, t.localPosition.y, t.localPosition.z), endValue, duration, (a, b, k) => a + (b - a) * k);
        }
        public static Tweener DOLocalMoveZ(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Make(t, () => t.localPosition.z, z => t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y, z), endValue, duration, (a, b, k) => a + (b - a) * k);
        }
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return DOTween.Make(t, () => t.localScale, v => t.localScale = v, endValue, duration, Lerp);
        }
        public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }
    }
}
