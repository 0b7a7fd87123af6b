/*
 * Declares the enums shared by the UI code: layer names, view kinds, popup sorting layers, and
 * transition effect and easing choices. The file has no logic of its own.
 */
using SelbeRix.Utils;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace SelbeRix.UI {
    public enum LayerName {
        Cache = -100,
        Screen = 1,
        /// <summary>
        /// Implicitly 2, one more than Screen.
        /// </summary>
        Popup
    }
    public enum ViewType {
        Screen,
        Dialog,
        Hud,
        None
    }
    /// <summary>
    /// PopupSorter casts these values to int layer ids. Sort puts higher ids later, so Message
    /// (600) ends up above Dialog (100). The gaps of 100 leave room for other int ids in between.
    /// </summary>
    public enum PopupSortingLayer {
        MaskLow = 0,
        Dialog = 100,
        Hud = 200,
        Mask = 300,
        Effect = 400,
        Loading = 500,
        Message = 600
    }
    public enum EffectType {
        None,
        FadeIn,
        FadeOut,
        ZoomOut,
        ZoomIn,
        ZoomOutFadeOut,
        ZoomInFadeIn,
        FromRight,
        FromLeft,
        FromTop,
        FromBottom,
        FromRightFadeIn,
        FromLeftFadeIn,
        FromTopFadeIn,
        FromBottomFadeIn,
        ToRight,
        ToLeft,
        ToTop,
        ToBottom,
        ToRightFadeOut,
        ToLeftFadeOut,
        ToTopFadeOut,
        ToBottomFadeOut
    }

    public enum EffectEase {
        InQuad,
        OutQuad,
        InOutQuad,
        InCubic,
        OutCubic,
        InOutCubic,
        InQuart,
        OutQuart,
        InOutQuart,
        InQuint,
        OutQuint,
        InOutQuint,
        InSine,
        OutSine,
        InOutSine,
        InExpo,
        OutExpo,
        InOutExpo,
        InCirc,
        OutCirc,
        InOutCirc,
        InBounce,
        OutBounce,
        InOutBounce,
        InBack,
        OutBack,
        InOutBack,
        InElastic,
        OutElastic,
        InOutElastic,
        Linear,
        CustomCurve
    }
}
