// Stand-in for DOTween (namespace DG.Tweening), which no registry serves: a small replacement that
// tweens real values frame by frame on the Unity stand-in's loop (Engine.Step).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum RotateMode
    {
        Fast,
        LocalAxisAdd
    }

    public class Tween
    {
        internal object target;
        internal float duration;
        internal float elapsed;
        internal bool started;
        internal bool killed;
        internal Ease ease = Ease.OutQuad;
        internal AnimationCurve curve;
        internal TweenCallback onComplete;
        internal Action begin;
        internal Action<float> apply;

        /// <summary>
        /// Advances by dt; returns true when the tween has ended (completed or killed).
        /// </summary>
        internal virtual bool Advance(float dt)
        {
            if (killed || target is UnityEngine.Object o && !o)
                return true;
            if (!started)
            {
                started = true;
                begin?.Invoke();
            }
            elapsed += dt;
            float t = duration <= 0 ? 1f : Math.Min(elapsed / duration, 1f);
            apply(curve != null ? curve.Evaluate(t) : Easing.Evaluate(ease, t));
            if (t < 1f)
                return false;
            killed = true;
            onComplete?.Invoke();
            return true;
        }
    }

    public class Tweener : Tween
    {
    }

    /// <summary>
    /// Plays its tweens one after another.
    /// </summary>
    public class Sequence : Tween
    {
        readonly List<Tween> queue = new List<Tween>();

        public Sequence Append(Tween t)
        {
            DOTween.running.Remove(t);
            queue.Add(t);
            return this;
        }

        public Sequence Play() { return this; }

        internal override bool Advance(float dt)
        {
            if (killed)
                return true;
            while (queue.Count > 0)
            {
                if (!queue[0].Advance(dt))
                    return false;
                // Time left over when a tween ends is dropped, unlike DOTween, where a sequence
                // keeps its tweens on one timeline; the next tween gets a zero step, which only
                // begins it and applies its first value.
                dt = 0;
                queue.RemoveAt(0);
            }
            killed = true;
            onComplete?.Invoke();
            return true;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> running = new List<Tween>();
        static GameObject runner;

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            if (!runner)
            {
                runner = new GameObject("[DOTween]");
                runner.AddComponent<DOTweenComponent>();
            }
            running.Add(tween);
            return tween;
        }

        /// <summary>
        /// Kills the tweens on that target; returns how many.
        /// </summary>
        public static int Kill(object target)
        {
            // Only the target object is compared, and there is no complete flag; DOTween's Kill
            // also matches tweens by the id set on them.
            int count = 0;
            foreach (Tween t in running)
            {
                if (!t.killed && ReferenceEquals(t.target, target))
                {
                    t.killed = true;
                    count++;
                }
            }
            return count;
        }

        internal static void Update(float dt)
        {
            foreach (Tween t in running.ToArray())
                if (t.Advance(dt))
                    running.Remove(t);
        }
    }

    class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetEase<T>(this T t, AnimationCurve curve) where T : Tween
        {
            t.curve = curve;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }
}
