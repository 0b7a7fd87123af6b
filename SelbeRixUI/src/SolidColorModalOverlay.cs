/*
 * A modal overlay that tints the screen with a colour. It starts clear, DOTween fades it to the
 * colour on Enter and back to clear on Exit, and base.Exit runs once the fade has ended.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace SelbeRix.UI
{
    /// <summary>
    /// A dimming colour that fades in on Enter and out on Exit.
    /// </summary>
    public class SolidColorModalOverlay : ModalOverlay
    {
        public Color color = new Color(0f, 0f, 0f, 0.6f);

        public float duration = 0.2f;

        Image image
        {
            get { return gameObject.GetAddComponent<Image>(); }
        }

        Color clear
        {
            get { return new Color(color.r, color.g, color.b, 0f); }
        }

        void Awake()
        {
            // Starts transparent so Enter fades in from nothing.
            image.color = clear;
        }

        public override void Enter()
        {
            // Stops any fade still running, so an Enter that comes during an Exit does not compete
            // with it.
            image.DOKill();
            image.DOColor(color, duration);
        }

        public override void Exit(Action<ModalOverlay> onExited)
        {
            image.DOKill();
            // The callback and the destroy in base.Exit wait until the fade-out completes.
            image.DOColor(clear, duration).OnComplete(() => base.Exit(onExited));
        }
    }
}
