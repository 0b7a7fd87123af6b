// Stand-in for DOTween's shortcut extensions: tweens on a Transform, a CanvasGroup and an Image.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener To<T>(object target, float duration, Func<T> from, Func<T, T, float, T> lerp, T to, Action<T> set)
        {
            T start = default(T);
            var tween = new Tweener() {target = target, duration = duration};
            tween.begin = () => start = from();
            tween.apply = k => set(lerp(start, to, k));
            return DOTween.Add(tween);
        }

        static Vector3 Lerp(Vector3 a, Vector3 b, float k) { return a + (b - a) * k; }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            // snapping is ignored here, while DOTween rounds the tweened values to whole numbers
            // when it is true.
            return To(target, duration, () => target.localPosition, Lerp, endValue, v => target.localPosition = v);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, duration, () => target.localScale, Lerp, endValue, v => target.localScale = v);
        }

        /// <summary>
        /// Fast turns the shortest way to the end angles; LocalAxisAdd adds endValue to the local angles.
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            bool add = mode == RotateMode.LocalAxisAdd;
            var tween = new Tweener() {target = target, duration = duration};
            Vector3 start = Vector3.zero, delta = Vector3.zero;
            tween.begin = () =>
            {
                start = add ? target.localEulerAngles : target.eulerAngles;
                delta = add ? endValue : Shortest(endValue - start);
            };
            tween.apply = k =>
            {
                if (add)
                    target.localEulerAngles = start + delta * k;
                else
                    target.eulerAngles = start + delta * k;
            };
            return DOTween.Add(tween);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            var tween = new Tweener() {target = target, duration = duration};
            Vector3 start = Vector3.zero, delta = Vector3.zero;
            tween.begin = () =>
            {
                start = target.localEulerAngles;
                delta = Shortest(endValue - start);
            };
            tween.apply = k => target.localEulerAngles = start + delta * k;
            return DOTween.Add(tween);
        }

        static Vector3 Shortest(Vector3 d)
        {
            Func<float, float> wrap = a => ((a % 360f) + 540f) % 360f - 180f;
            return new Vector3(wrap(d.x), wrap(d.y), wrap(d.z));
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return To(target, duration, () => target.alpha, (a, b, k) => a + (b - a) * k, endValue, v => target.alpha = v);
        }

        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            return To(target, duration, () => target.color, Color.Lerp, endValue, v => target.color = v);
        }

        public static int DOKill(this Component target)
        {
            return DOTween.Kill(target);
        }
    }
}
