/*
 * Plays tag-selected tween effects on a view and reports when they end. Awake records the resting
 * position and scale, and OnEnable puts them back. Play starts every entry with the tag through
 * Animate, which reads the effect type's name to choose fade, zoom and move tweens and sets each
 * tween's ease. A counter fires the callback once the last tween completes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace SelbeRix.UI
{
    /// <summary>
    /// Effects a view plays on enter and exit, by tag: fades on its alpha, zooms on its scale and
    /// From / To moves on its position.
    /// </summary>
    public class UIViewAnimation : MonoBehaviour
    {
        /// <summary>
        /// One effect of a tag. Ease names a DOTween Ease unless it is CustomCurve, in which case
        /// curve is used.
        /// </summary>
        [Serializable]
        public class Entry
        {
            public string tag;
            public EffectType effectType;
            public EffectEase effectEase = EffectEase.OutQuad;
            public float duration = 0.3f;
            public AnimationCurve curve;
        }

        public List<Entry> entries = new List<Entry>();

        /// <summary>
        /// How far From and To effects move the view.
        /// </summary>
        public float moveDistance = 1000f;

        Vector3 _restPosition;
        Vector3 _restScale;

        void Awake()
        {
            // Recorded once in Awake, before any effect moves or scales the view.
            _restPosition = transform.localPosition;
            _restScale = transform.localScale;
        }

        /// <summary>
        /// A view reopened from the cache stands where it stood before its exit effect.
        /// </summary>
        void OnEnable()
        {
            transform.localPosition = _restPosition;
            transform.localScale = _restScale;
        }

        /// <summary>
        /// Calls back once every tween of the tag's entries has ended, on the next frame when there
        /// are none.
        /// </summary>
        public void Play(string tag, Action callback)
        {
            // Several entries can share a tag; all of their tweens run at the same time.
            List<Tween> tweens = new List<Tween>();
            foreach (Entry entry in entries)
            {
                if (entry.tag == tag)
                    tweens.AddRange(Animate(entry));
            }

            int left = tweens.Count;
            if (left == 0)
            {
                // With no tweens the callback still comes later, on the next frame, so callers see
                // it only after Play returns in this case too.
                StartCoroutine(CallBackNextFrame(callback));
                return;
            }

            foreach (Tween tween in tweens)
            {
                tween.OnComplete(() =>
                {
                    // Each completion counts down; only the last one fires the callback. Three
                    // tweens call it once, after the third ends.
                    left--;
                    if (left == 0)
                        callback?.Invoke();
                });
            }
        }

        IEnumerator CallBackNextFrame(Action callback)
        {
            yield return null;
            callback?.Invoke();
        }

        List<Tween> Animate(Entry entry)
        {
            // The effect is chosen by parts of its enum name, not by its value.
            string effect = entry.effectType.ToString();
            float d = entry.duration;
            List<Tween> tweens = new List<Tween>();
            CanvasGroup group = gameObject.GetAddComponent<CanvasGroup>();

            if (effect.Contains("FadeIn"))
            {
                // A fade-in first snaps the alpha to 0 so it always starts from invisible.
                group.alpha = 0f;
                tweens.Add(group.DOFade(1f, d));
            }
            else if (effect.Contains("FadeOut"))
            {
                tweens.Add(group.DOFade(0f, d));
            }

            // Zoom is matched only at the start of the name, while fade is matched anywhere in it,
            // so one effect can both zoom and fade.
            if (effect.StartsWith("ZoomIn"))
            {
                // Grows from zero to a scale of one, not to the recorded resting scale.
                transform.localScale = Vector3.zero;
                tweens.Add(transform.DOScale(Vector3.one, d));
            }
            else if (effect.StartsWith("ZoomOut"))
            {
                tweens.Add(transform.DOScale(Vector3.zero, d));
            }

            Vector3 offset = Vector3.zero;
            // The first direction found wins, checked in the order Right, Left, Top, Bottom. With
            // none, the offset stays zero and a From or To move goes nowhere.
            if (effect.Contains("Right"))
                offset = new Vector3(moveDistance, 0f);
            else if (effect.Contains("Left"))
                offset = new Vector3(-moveDistance, 0f);
            else if (effect.Contains("Top"))
                offset = new Vector3(0f, moveDistance);
            else if (effect.Contains("Bottom"))
                offset = new Vector3(0f, -moveDistance);

            if (effect.StartsWith("From"))
            {
                // A From move starts moveDistance off to the side, for example 1000 to the right,
                // and slides to the local origin.
                transform.localPosition = offset;
                tweens.Add(transform.DOLocalMove(Vector3.zero, d));
            }
            else if (effect.StartsWith("To"))
            {
                // A To move snaps to the origin first, then leaves by the offset.
                transform.localPosition = Vector3.zero;
                tweens.Add(transform.DOLocalMove(offset, d));
            }

            foreach (Tween tween in tweens)
            {
                if (entry.effectEase == EffectEase.CustomCurve)
                    tween.SetEase(entry.curve);
                else
                    tween.SetEase((Ease)Enum.Parse(typeof(Ease), entry.effectEase.ToString()));
            }

            return tweens;
        }
    }
}
