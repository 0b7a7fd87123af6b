// Stand-in for DOTween's eases: the standard easing curves, written from their formulas.
using System;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InSine, OutSine, InOutSine,
        InQuad, OutQuad, InOutQuad,
        InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart,
        InQuint, OutQuint, InOutQuint,
        InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc,
        InElastic, OutElastic, InOutElastic,
        InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce
    }

    static class Easing
    {
        /// <summary>
        /// Each family is written as its In curve; Out mirrors it and InOut joins the two halves.
        /// </summary>
        public static float Evaluate(Ease ease, float t)
        {
            if (ease == Ease.Linear)
                return t;
            int kind = ((int)ease - 1) % 3;
            Func<double, double> f = In((int)(ease - 1) / 3);
            double v = kind == 0 ? f(t) : kind == 1 ? 1 - f(1 - t) : t < 0.5 ? f(2 * t) / 2 : 1 - f(2 - 2 * t) / 2;
            return (float)v;
        }

        static Func<double, double> In(int family)
        {
            switch (family)
            {
                case 0: return t => 1 - Math.Cos(t * Math.PI / 2);
                case 1: return t => t * t;
                case 2: return t => t * t * t;
                case 3: return t => t * t * t * t;
                case 4: return t => t * t * t * t * t;
                case 5: return t => t == 0 ? 0 : Math.Pow(2, 10 * t - 10);
                case 6: return t => 1 - Math.Sqrt(1 - t * t);
                case 7: return t => t == 0 || t == 1 ? t : -Math.Pow(2, 10 * t - 10) * Math.Sin((t * 10 - 10.75) * (2 * Math.PI / 3));
                // The overshoot is fixed at 1.70158, and InOutBack joins two halves of this curve;
                // DOTween's own InOutBack multiplies the overshoot by 1.525, so its swing is
                // larger.
                case 8: return t => 2.70158 * t * t * t - 1.70158 * t * t;
                default: return t => 1 - BounceOut(1 - t);
            }
        }

        static double BounceOut(double t)
        {
            const double n = 7.5625, d = 2.75;
            if (t < 1 / d) return n * t * t;
            if (t < 2 / d) return n * (t -= 1.5 / d) * t + 0.75;
            if (t < 2.5 / d) return n * (t -= 2.25 / d) * t + 0.9375;
            return n * (t -= 2.625 / d) * t + 0.984375;
        }
    }
}
