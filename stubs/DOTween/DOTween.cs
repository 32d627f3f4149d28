// Stand-in for DOTween (DG.Tweening, a tweening library for Unity, not available here): a small working
// replacement of what the scripts call. Each tween really moves its value over the engine stand-in's
// frames: it starts on the next frame (taking its start value then), eases with
// OutQuad (the library's default; sequences run linear), honours loops (Restart / Yoyo, -1 = forever),
// OnComplete and Kill. A hidden MonoBehaviour on a "[DOTween]" GameObject advances the running tweens
// each frame by Time.deltaTime; a tween whose target was destroyed is killed.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum LoopType { Restart, Yoyo }

    public abstract class Tween
    {
        internal object target;
        internal float duration, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool active = true, started, completed;
        internal TweenCallback onComplete;

        /// <summary>Moves to time t since the tween started; true once the last loop has ended.</summary>
        internal bool Seek(float t)
        {
            if (!started) { started = true; Begin(); }
            bool done = loops >= 0 && t >= duration * loops;
            if (duration <= 0f) Render(1f);
            else
            {
                int loop = done ? loops - 1 : (int)(t / duration);
                float pos = done ? duration : t - loop * duration;
                Render((loopType == LoopType.Yoyo && loop % 2 == 1 ? duration - pos : pos) / duration);
            }
            if (done && !completed) { completed = true; onComplete?.Invoke(); }
            return done;
        }

        internal float FullDuration { get { return duration * Math.Max(loops, 1); } }
        internal virtual void Begin() { }
        /// <summary>p: 0..1 through the current loop.</summary>
        internal abstract void Render(float p);

        internal void Kill(bool complete)
        {
            if (!active) return;
            if (complete && loops >= 0) Seek(FullDuration);
            active = false;
        }
    }

    public class Tweener : Tween
    {
        internal Action begin;
        internal Action<float> apply;
        internal bool linear;
        internal override void Begin() { begin?.Invoke(); }
        internal override void Render(float p)
        {
            if (target is UnityEngine.Object o && o == null) return;
            apply(linear ? p : p * (2f - p)); // OutQuad
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> m_items = new List<(float, Tween)>();
        internal override void Render(float p)
        {
            float t = p * duration;
            foreach (var (at, tw) in m_items) if (t >= at) tw.Seek(t - at);
        }
        public Sequence Append(Tween t)
        {
            DOTweenRunner.Detach(t);
            m_items.Add((duration, t));
            duration += t.FullDuration;
            return this;
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence() { return DOTweenRunner.Add(new Sequence()); }

        internal static Tweener Make<T>(object target, float duration, Func<T> get, Action<T> set, T end, Func<T, T, float, T> lerp)
        {
            T start = default;
            return DOTweenRunner.Add(new TweenerCore<T>
            {
                target = target, duration = duration,
                begin = () => start = get(),
                apply = p => set(lerp(start, end, p)),
            });
        }
        internal static Tweener Move(Transform t, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration) =>
            Make(t, duration, get, set, end, (a, b, p) => a + (b - a) * p);
        internal static Tweener Fade(UnityEngine.Object target, Func<Color> get, Action<Color> set, float end, float duration) =>
            Make(target, duration, () => get().a, a => { Color c = get(); c.a = a; set(c); }, end, (a, b, p) => a + (b - a) * p);
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
            Axis(target, 0, endValue, duration, false);
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            DOTween.Move(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
            Axis(target, 0, endValue, duration, true);
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            Axis(target, 1, endValue, duration, true);
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            DOTween.Move(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) =>
            DOTween.Make(target, duration, () => target.sizeDelta, v => target.sizeDelta = v, endValue, (a, b, p) => a + (b - a) * p);

        /// <summary>Moves linearly to endValue while hopping numJumps times jumpPower high (each hop
        /// a parabola: up easing out, down easing in).</summary>
        public static Tweener DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            Vector3 start = default;
            int n = Math.Max(numJumps, 1);
            return DOTweenRunner.Add(new Tweener
            {
                target = target, duration = duration, linear = true,
                begin = () => start = target.localPosition,
                apply = p =>
                {
                    float f = p * n - Mathf.Floor(p * n);
                    if (p >= 1f) f = 0f;
                    target.localPosition = start + (endValue - start) * p + Vector3.up * (jumpPower * 4f * f * (1f - f));
                },
            });
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration) =>
            DOTween.Fade(target, () => target.color, c => target.color = c, endValue, duration);
        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            DOTween.Fade(target, () => target.color, c => target.color = c, endValue, duration);

        /// <summary>Kills the running tweens whose target is this component; returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false) => DOTweenRunner.KillTarget(target, complete);

        // A one-axis move (x = 0, y = 1): the other axes keep the values they have on each frame.
        static Tweener Axis(Transform t, int axis, float end, float duration, bool local) => DOTween.Make(t, duration,
            () => { Vector3 v = local ? t.localPosition : t.position; return axis == 0 ? v.x : v.y; },
            a =>
            {
                Vector3 v = local ? t.localPosition : t.position;
                if (axis == 0) v.x = a; else v.y = a;
                if (local) t.localPosition = v; else t.position = v;
            }, end, (a, b, p) => a + (b - a) * p);
    }

    public static class TweenSettingsExtensions
    {
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class TweenExtensions
    {
        /// <summary>Tweens play on their own once made; this keeps that.</summary>
        public static T Play<T>(this T t) where T : Tween { return t; }
    }

    /// <summary>The hidden component that advances the running tweens each frame.</summary>
    internal sealed class DOTweenRunner : MonoBehaviour
    {
        static DOTweenRunner s_runner;
        static readonly List<Tween> s_tweens = new List<Tween>();

        internal static T Add<T>(T t) where T : Tween
        {
            if (s_runner == null)
            {
                // A fresh world (first use, or after the engine was reset): old tweens go with it.
                s_tweens.Clear();
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                s_runner = go.AddComponent<DOTweenRunner>();
            }
            s_tweens.Add(t);
            return t;
        }

        internal static void Detach(Tween t) { s_tweens.Remove(t); }

        internal static int KillTarget(object target, bool complete)
        {
            int n = 0;
            foreach (var t in s_tweens.ToArray())
                if (t.active && ReferenceEquals(t.target, target)) { t.Kill(complete); n++; }
            s_tweens.RemoveAll(t => !t.active);
            return n;
        }

        void Update()
        {
            foreach (var t in s_tweens.ToArray())
            {
                if (!t.active) continue;
                if (t.target is UnityEngine.Object o && o == null) { t.active = false; continue; }
                t.elapsed += Time.deltaTime;
                if (t.Seek(t.elapsed)) t.active = false;
            }
            s_tweens.RemoveAll(t => !t.active);
        }
    }
}

namespace DG.Tweening.Core
{
    /// <summary>A tween of one value of type T (imported by UIWindowGame.cs).</summary>
    public class TweenerCore<T> : Tweener { }
}
