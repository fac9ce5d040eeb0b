// Stand-in for DOTween's tweeners: a value tweened between a start and an end (float, int, vectors, colours, euler angles), and an offset curve (punch, shake, path) added to a start value.
using System;
using UnityEngine;

namespace DG.Tweening
{
    internal sealed class ValueTweener<T> : Tweener
    {
        readonly Func<T> getter;
        readonly Action<T> setter;
        readonly T value;
        readonly Func<T, T, float, T> lerp;
        readonly Func<T, T, T> add;
        readonly Func<T, T, float> distance;
        internal Func<T, T, T> shortest;
        T start, end;

        internal ValueTweener(Func<T> getter, Action<T> setter, T value, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add, Func<T, T, float> distance)
        {
            this.getter = getter;
            this.setter = setter;
            this.value = value;
            this.duration = duration;
            this.lerp = lerp;
            this.add = add;
            this.distance = distance;
        }

        internal override void Startup()
        {
            T current = getter();
            T other = relative ? add(current, value) : value;
            if (isFrom)
            {
                start = other;
                end = current;
                setter(start);
            }
            else
            {
                start = current;
                end = shortest != null && !relative ? shortest(current, other) : other;
            }
            if (speedBased) duration = duration > 0f ? distance(start, end) / duration : 0f;
        }

        internal override void Apply(float eased, int loop) { setter(lerp(start, end, loop + eased)); }

        internal override void MakeFrom(bool isRelative)
        {
            if (startupDone) return;
            isFrom = true;
            relative = isRelative;
            Render(0f);
        }
    }

    internal sealed class CurveTweener : Tweener
    {
        readonly Func<Vector3> getter;
        readonly Action<Vector3> setter;
        readonly Func<Vector3, Func<float, Vector3>> makeCurve;
        Func<float, Vector3> curve;
        Vector3 start, shift;

        internal CurveTweener(Func<Vector3> getter, Action<Vector3> setter, float duration, Func<Vector3, Func<float, Vector3>> makeCurve)
        {
            this.getter = getter;
            this.setter = setter;
            this.duration = duration;
            this.makeCurve = makeCurve;
        }

        internal override void Startup()
        {
            start = getter();
            curve = makeCurve(start);
            shift = curve(1f);
        }

        internal override void Apply(float eased, int loop) { setter(start + curve(eased) + shift * loop); }
    }

    internal static class Tweens
    {
        internal static Tweener Float(Func<float> getter, Action<float> setter, float value, float duration)
        {
            return new ValueTweener<float>(getter, setter, value, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b, (a, b) => Math.Abs(b - a));
        }

        // Rounds each step to the nearest integer (halves to even), as DOTween's int tweens do.
        internal static Tweener Int(Func<int> getter, Action<int> setter, int value, float duration)
        {
            return new ValueTweener<int>(getter, setter, value, duration, (a, b, t) => (int)Math.Round(a + (double)(b - a) * t), (a, b) => a + b, (a, b) => Math.Abs(b - a));
        }

        internal static Tweener Vector2(Func<Vector2> getter, Action<Vector2> setter, Vector2 value, float duration)
        {
            return new ValueTweener<Vector2>(getter, setter, value, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b, (a, b) => (b - a).magnitude);
        }

        internal static ValueTweener<Vector3> Vector3(Func<Vector3> getter, Action<Vector3> setter, Vector3 value, float duration)
        {
            return new ValueTweener<Vector3>(getter, setter, value, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b, (a, b) => (b - a).magnitude);
        }

        internal static Tweener Color(Func<Color> getter, Action<Color> setter, Color value, float duration)
        {
            return new ValueTweener<Color>(getter, setter, value, duration,
                (a, b, t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t),
                (a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a),
                (a, b) => (float)Math.Sqrt((b.r - a.r) * (b.r - a.r) + (b.g - a.g) * (b.g - a.g) + (b.b - a.b) * (b.b - a.b) + (b.a - a.a) * (b.a - a.a)));
        }

        // Fast turns each euler axis the short way (less than 180 degrees); FastBeyond360 goes to the euler values as given;
        // the axis-add modes add the angles about the target's own axes (local) or the world's.
        internal static Tweener Rotation(Func<Quaternion> getter, Action<Quaternion> setter, Vector3 euler, float duration, RotateMode mode)
        {
            if (mode == RotateMode.Fast || mode == RotateMode.FastBeyond360)
            {
                ValueTweener<Vector3> t = Vector3(() => getter().eulerAngles, v => setter(Quaternion.Euler(v)), euler, duration);
                if (mode == RotateMode.Fast) t.shortest = (a, b) => a + new UnityEngine.Vector3(Short(b.x - a.x), Short(b.y - a.y), Short(b.z - a.z));
                return t;
            }
            Quaternion from = Quaternion.identity;
            bool local = mode == RotateMode.LocalAxisAdd;
            return Vector3(() =>
            {
                from = getter();
                return UnityEngine.Vector3.zero;
            }, v => setter(local ? from * Quaternion.Euler(v) : Quaternion.Euler(v) * from), euler, duration);
        }

        static float Short(float degrees)
        {
            degrees %= 360f;
            return degrees > 180f ? degrees - 360f : degrees < -180f ? degrees + 360f : degrees;
        }
    }
}
