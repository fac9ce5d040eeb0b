// Stand-in for DOTween's ease curves: Robert Penner's equations with DOTween's default overshoot (1.70158) and period (0.3).
using System;
using UnityEngine;

namespace DG.Tweening
{
    internal static class Easing
    {
        const double Overshoot = 1.70158, Period = 0.3;

        internal static float Evaluate(Ease ease, AnimationCurve curve, float time)
        {
            if (curve != null)
            {
                int n = curve.keys == null ? 0 : curve.keys.Length;
                return n == 0 ? time : curve.Evaluate(time * curve.keys[n - 1].time);
            }
            double t = time;
            switch (ease)
            {
                case Ease.Linear: return time;
                case Ease.InSine: return (float)(1 - Math.Cos(t * Math.PI / 2));
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return (float)(-(Math.Cos(Math.PI * t) - 1) / 2);
                case Ease.InQuad: return In(t, 2);
                case Ease.InOutQuad: return InOut(t, 2);
                case Ease.InCubic: return In(t, 3);
                case Ease.OutCubic: return Out(t, 3);
                case Ease.InOutCubic: return InOut(t, 3);
                case Ease.InQuart: return In(t, 4);
                case Ease.OutQuart: return Out(t, 4);
                case Ease.InOutQuart: return InOut(t, 4);
                case Ease.InQuint: return In(t, 5);
                case Ease.OutQuint: return Out(t, 5);
                case Ease.InOutQuint: return InOut(t, 5);
                case Ease.InExpo: return t <= 0 ? 0f : (float)Math.Pow(2, 10 * t - 10);
                case Ease.OutExpo: return t >= 1 ? 1f : (float)(1 - Math.Pow(2, -10 * t));
                case Ease.InOutExpo:
                    if (t <= 0 || t >= 1) return time;
                    return (float)(t < 0.5 ? Math.Pow(2, 20 * t - 10) / 2 : (2 - Math.Pow(2, -20 * t + 10)) / 2);
                case Ease.InCirc: return (float)(1 - Math.Sqrt(Math.Max(0, 1 - t * t)));
                case Ease.OutCirc: return (float)Math.Sqrt(Math.Max(0, 1 - (t - 1) * (t - 1)));
                case Ease.InOutCirc:
                    return (float)(t < 0.5 ? (1 - Math.Sqrt(Math.Max(0, 1 - 4 * t * t))) / 2 : (Math.Sqrt(Math.Max(0, 1 - Math.Pow(-2 * t + 2, 2))) + 1) / 2);
                case Ease.InElastic: return t <= 0 || t >= 1 ? time : (float)(-Elastic(t - 1, Period) * Math.Pow(2, 10 * (t - 1)));
                case Ease.OutElastic: return t <= 0 || t >= 1 ? time : (float)(Elastic(t, Period) * Math.Pow(2, -10 * t) + 1);
                case Ease.InOutElastic:
                    if (t <= 0 || t >= 1) return time;
                    t = t * 2 - 1;
                    return (float)(t < 0 ? -0.5 * Elastic(t, Period * 1.5) * Math.Pow(2, 10 * t) : 0.5 * Elastic(t, Period * 1.5) * Math.Pow(2, -10 * t) + 1);
                case Ease.InBack: return (float)(t * t * ((Overshoot + 1) * t - Overshoot));
                case Ease.OutBack: t -= 1; return (float)(t * t * ((Overshoot + 1) * t + Overshoot) + 1);
                case Ease.InOutBack:
                    {
                        double s = Overshoot * 1.525;
                        t *= 2;
                        if (t < 1) return (float)(0.5 * t * t * ((s + 1) * t - s));
                        t -= 2;
                        return (float)(0.5 * (t * t * ((s + 1) * t + s) + 2));
                    }
                case Ease.InBounce: return (float)(1 - Bounce(1 - t));
                case Ease.OutBounce: return (float)Bounce(t);
                case Ease.InOutBounce: return (float)(t < 0.5 ? (1 - Bounce(1 - 2 * t)) / 2 : (1 + Bounce(2 * t - 1)) / 2);
                case Ease.Flash: return Flash(t);
                case Ease.InFlash: return Flash(t * t);
                case Ease.OutFlash: return Flash(1 - (1 - t) * (1 - t));
                case Ease.InOutFlash: return Flash(InOut(t, 2));
                case Ease.OutQuad:
                default: return Out(t, 2);
            }
        }

        static float In(double t, int power) { return (float)Math.Pow(t, power); }
        static float Out(double t, int power) { return (float)(1 - Math.Pow(1 - t, power)); }
        static float InOut(double t, int power)
        {
            return (float)(t < 0.5 ? Math.Pow(2, power - 1) * Math.Pow(t, power) : 1 - Math.Pow(-2 * t + 2, power) / 2);
        }

        // The sine part of the elastic ease, with the amplitude (the overshoot) above 1 as DOTween's default gives.
        static double Elastic(double t, double period)
        {
            double s = period / (2 * Math.PI) * Math.Asin(1 / Overshoot);
            return Overshoot * Math.Sin((t - s) * (2 * Math.PI) / period);
        }

        static double Bounce(double t)
        {
            const double n = 7.5625, d = 2.75;
            if (t < 1 / d) return n * t * t;
            if (t < 2 / d) { t -= 1.5 / d; return n * t * t + 0.75; }
            if (t < 2.5 / d) { t -= 2.25 / d; return n * t * t + 0.9375; }
            t -= 2.625 / d;
            return n * t * t + 0.984375;
        }

        // Flashes between start (0) and end (1) over five equal strokes, so it ends on the end value.
        static float Flash(double t)
        {
            const int strokes = 5;
            double x = Math.Max(0, Math.Min(1, t)) * strokes;
            int k = Math.Min((int)x, strokes - 1);
            double f = x - k;
            return (float)(k % 2 == 0 ? f : 1 - f);
        }
    }
}
