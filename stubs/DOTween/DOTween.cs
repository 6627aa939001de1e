// Stand-in for DOTween (DG.Tweening): the Do… shortcuts the scripts call, ticked once a frame by
// the engine stand-in in creation order. A tween waits its delay, takes the current value as its
// start and eases to its end value over its duration.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Linear, OutQuad, InCirc, OutCirc, OutSine, OutBack, OutBounce }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public class Tween
    {
        internal object target;
        internal float delay, duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal bool started, killed;
        internal Action begin;
        internal Action<float> apply;

        internal bool Tick(float dt)
        {
            if (target is UnityEngine.Object o && o == null) return true;
            elapsed += dt;
            if (elapsed < delay - 1e-5f) return false;
            if (!started) { started = true; begin(); }
            float t = duration <= 0 ? 1 : Mathf.Clamp01((elapsed - delay) / duration);
            apply(Eval(ease, t));
            return t >= 1;
        }

        internal static float Eval(Ease e, float t)
        {
            switch (e)
            {
                case Ease.OutQuad: return t * (2 - t);
                case Ease.InCirc: return 1 - (float)Math.Sqrt(1 - t * t);
                case Ease.OutCirc: return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.OutBack: { const float s = 1.70158f; float u = t - 1; return u * u * ((s + 1) * u + s) + 1; }
                case Ease.OutBounce:
                    if (t < 1 / 2.75f) return 7.5625f * t * t;
                    if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
                default: return t;
            }
        }
    }

    public class Tweener : Tween { }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        internal static void Tick(float dt)
        {
            foreach (var t in tweens.ToArray())
                if (!t.killed && t.Tick(dt)) t.killed = true;
            tweens.RemoveAll(t => t.killed);
        }

        internal static Tweener To<T>(object target, float duration, Func<T> get, Action<T> set, Func<T, float, T> at)
        {
            var tw = new Tweener { target = target, duration = duration };
            T start = default(T);
            tw.begin = () => start = get();
            tw.apply = e => set(at(start, e));
            tweens.Add(tw);
            return tw;
        }
        internal static Tweener Float(object target, float duration, Func<float> get, Action<float> set, float end) =>
            To(target, duration, get, set, (s, e) => s + (end - s) * e);
        internal static Tweener Vector(object target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 end) =>
            To(target, duration, get, set, (s, e) => Vector3.LerpUnclamped(s, end, e));
        internal static Tweener Jump(Transform t, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 end, float power, int jumps) =>
            To(t, duration, get, set, (s, e) => Vector3.LerpUnclamped(s, end, e) + Vector3.up * power * (float)Math.Abs(Math.Sin(Math.PI * jumps * e)));
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform t, float end, float duration) => DOScale(t, new Vector3(end, end, end), duration);
        public static Tweener DOScale(this Transform t, Vector3 end, float duration) =>
            DOTween.Vector(t, duration, () => t.localScale, v => t.localScale = v, end);
        public static Tweener DOMove(this Transform t, Vector3 end, float duration) =>
            DOTween.Vector(t, duration, () => t.position, v => t.position = v, end);
        public static Tweener DOLocalMove(this Transform t, Vector3 end, float duration) =>
            DOTween.Vector(t, duration, () => t.localPosition, v => t.localPosition = v, end);
        public static Tweener DOLocalMoveX(this Transform t, float end, float duration) =>
            DOTween.Float(t, duration, () => t.localPosition.x, x => t.localPosition = new Vector3(x, t.localPosition.y, t.localPosition.z), end);
        /// <summary>
        /// The snapping argument is ignored in this stub, here and in the jump and scroll
        /// shortcuts, whereas DOTween rounds the tweened values to whole numbers when it is true.
        /// </summary>
        public static Tweener DOLocalMoveY(this Transform t, float end, float duration, bool snapping = false) =>
            DOTween.Float(t, duration, () => t.localPosition.y, y => t.localPosition = new Vector3(t.localPosition.x, y, t.localPosition.z), end);
        public static Tweener DOBlendableLocalMoveBy(this Transform t, Vector3 by, float duration)
        {
            float done = 0;
            return DOTween.Float(t, duration, () => 0f, e => { t.localPosition += by * (e - done); done = e; }, 1f);
        }
        /// <summary>
        /// RotateMode is ignored in this stub, and each Euler component is interpolated separately,
        /// so the turn can take the long way round, whereas DOTween's Fast mode takes the shortest
        /// rotation.
        /// </summary>
        public static Tweener DOLocalRotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast) =>
            DOTween.Vector(t, duration, () => t.localRotation.eulerAngles, v => t.localRotation = Quaternion.Euler(v), end);
        public static Tweener DORotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast) =>
            DOTween.Vector(t, duration, () => t.rotation.eulerAngles, v => t.rotation = Quaternion.Euler(v), end);
        public static Tweener DOJump(this Transform t, Vector3 end, float power, int jumps, float duration, bool snapping = false) =>
            DOTween.Jump(t, duration, () => t.position, v => t.position = v, end, power, jumps);
        public static Tweener DOLocalJump(this Transform t, Vector3 end, float power, int jumps, float duration, bool snapping = false) =>
            DOTween.Jump(t, duration, () => t.localPosition, v => t.localPosition = v, end, power, jumps);
        /// <summary>Shakes around the start scale and ends where it began.</summary>
        public static Tweener DOShakeScale(this Transform t, float duration, float strength = 1f, int vibrato = 10) =>
            DOTween.To(t, duration, () => t.localScale, v => t.localScale = v,
                (s, e) => e >= 1 ? s : s + Vector3.one * (strength * (1 - e) * (float)Math.Sin(e * vibrato * Math.PI))).SetEase(Ease.Linear);
        public static Tweener DOFade(this Graphic g, float end, float duration) =>
            DOTween.Float(g, duration, () => g.color.a, a => g.color = new Color(g.color.r, g.color.g, g.color.b, a), end);
        public static Tweener DOColor(this Graphic g, Color end, float duration) =>
            DOTween.To(g, duration, () => g.color, c => g.color = c, (s, e) => Color.LerpUnclamped(s, end, e));
        public static Tweener DOFade(this CanvasGroup g, float end, float duration) =>
            DOTween.Float(g, duration, () => g.alpha, a => g.alpha = a, end);
        public static Tweener DOFade(this AudioSource s, float end, float duration) =>
            DOTween.Float(s, duration, () => s.volume, v => s.volume = v, end);
        public static Tweener DOVerticalNormalizedPos(this ScrollRect s, float end, float duration, bool snapping = false) =>
            DOTween.Float(s, duration, () => s.verticalNormalizedPosition, v => s.verticalNormalizedPosition = v, end);

        /// <summary>Stops this target's tweens where they are.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            // The complete argument is ignored in this stub, so tweens always stop where they are,
            // whereas DOTween first jumps them to their end values when complete is true.
            int n = 0;
            foreach (var t in DOTween.tweens)
                if (!t.killed && ReferenceEquals(t.target, target)) { t.killed = true; n++; }
            return n;
        }
    }
}
