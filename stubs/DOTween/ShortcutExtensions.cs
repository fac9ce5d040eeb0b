// Stand-in for DOTween's Transform shortcuts (move, rotate, scale, punch, shake, jump) and the kill/rewind shortcuts on any component.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// DOTween's DOMove also takes an optional snapping flag that rounds the position to whole
        /// values, and so does DOJump; this stub has no such parameter on either.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return On(target, Tweens.Vector3(() => target.position, v => target.position = v, endValue, duration));
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return On(target, Tweens.Float(() => target.position.x, x =>
            {
                Vector3 p = target.position;
                p.x = x;
                target.position = p;
            }, endValue, duration));
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return On(target, Tweens.Float(() => target.position.y, y =>
            {
                Vector3 p = target.position;
                p.y = y;
                target.position = p;
            }, endValue, duration));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return On(target, Tweens.Vector3(() => target.localPosition, v => target.localPosition = v, endValue, duration));
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return On(target, Tweens.Rotation(() => target.rotation, q => target.rotation = q, endValue, duration, mode));
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return On(target, Tweens.Rotation(() => target.localRotation, q => target.localRotation = q, endValue, duration, mode));
        }

        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            return On(target, new ValueTweener<Quaternion>(() => target.rotation, q => target.rotation = q, endValue, duration,
                Quaternion.Slerp, (a, b) => a * b, Quaternion.Angle));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return On(target, Tweens.Vector3(() => target.localScale, v => target.localScale = v, endValue, duration));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return On(target, new CurveTweener(() => target.localScale, v => target.localScale = v, duration, start => Punch(punch, duration, vibrato, elasticity)));
        }

        /// <summary>
        /// DOTween's DOShakePosition also takes a fadeOut flag, true by default; this stub has no
        /// such parameter and always passes true, so the shake always fades out.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool snapping = false)
        {
            return On(target, new CurveTweener(() => target.localPosition,
                v => target.localPosition = snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v,
                duration, start => Shake(strength, duration, vibrato, randomness, true)));
        }

        public static Tweener DOShakeRotation(this Transform target, float duration, float strength, int vibrato = 10, float randomness = 90f)
        {
            return target.DOShakeRotation(duration, new Vector3(strength, strength, strength), vibrato, randomness, true);
        }

        public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato, float randomness, bool fadeOut)
        {
            return On(target, new CurveTweener(() => target.localEulerAngles, v => target.localRotation = Quaternion.Euler(v), duration,
                start => Shake(strength, duration, vibrato, randomness, fadeOut)));
        }

        // A straight move to endValue with numJumps arcs of jumpPower height on top of it.
        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            numJumps = Math.Max(1, numJumps);
            var jump = new Sequence { target = target };
            jump.Insert(0f, Tweens.Vector3(() => target.position, v => target.position = v, endValue, duration).SetEase(Ease.Linear));
            jump.Insert(0f, Tweens.Float(() => 0f, y => target.position += Vector3.up * y, jumpPower, duration / (numJumps * 2))
                .SetEase(Ease.OutQuad).SetLoops(numJumps * 2, LoopType.Yoyo));
            return DOTween.Add(jump);
        }

        /// <summary>
        /// DOTween's DOKill also takes an optional complete flag that finishes the tweens before
        /// killing them; this stub has no such parameter and only kills.
        /// </summary>
        public static int DOKill(this Component target) { return DOTween.Kill(target); }

        /// <summary>
        /// DOTween's DORewind also takes an includeDelay flag, true by default; this stub has no
        /// such parameter and calls Rewind with no arguments.
        /// </summary>
        public static int DORewind(this Component target)
        {
            var found = DOTween.Find(target, null);
            foreach (Tween t in found) t.Rewind();
            return found.Count;
        }

        internal static T On<T>(UnityEngine.Object target, T t) where T : Tween
        {
            t.target = target;
            return DOTween.Add(t);
        }

        // A decaying swing towards punch and back (elasticity scales the swings past the start), ending on the start value.
        internal static Func<float, Vector3> Punch(Vector3 punch, float duration, int vibrato, float elasticity)
        {
            int swings = Math.Max(2, (int)(vibrato * duration));
            float peak = 0.5f / swings;
            elasticity = Mathf.Clamp01(elasticity);
            return e =>
            {
                e = Mathf.Clamp01(e);
                double s = Math.Sin(Math.PI * swings * e);
                if (s < 0) s *= elasticity;
                double decay = e <= peak ? 1 : (1 - e) / (1 - peak);
                return punch * (float)(s * decay);
            };
        }

        // Random offsets (UnityEngine.Random), each turned up to randomness degrees from the opposite of the last one, each axis
        // within its strength, shrinking to nothing when fadeOut is set; the last point is the start value.
        internal static Func<float, Vector3> Shake(Vector3 strength, float duration, int vibrato, float randomness, bool fadeOut)
        {
            int n = Math.Max(2, (int)(vibrato * duration));
            var points = new Vector3[n + 1];
            Vector3 dir = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f)).normalized;
            if (dir == Vector3.zero) dir = Vector3.up;
            for (int i = 1; i < n; i++)
            {
                if (i > 1)
                    dir = Quaternion.Euler(UnityEngine.Random.Range(-randomness, randomness), UnityEngine.Random.Range(-randomness, randomness),
                        UnityEngine.Random.Range(-randomness, randomness)) * -dir;
                float reach = 0f;
                if (strength.x != 0f) reach = Math.Max(reach, Math.Abs(dir.x));
                if (strength.y != 0f) reach = Math.Max(reach, Math.Abs(dir.y));
                if (strength.z != 0f) reach = Math.Max(reach, Math.Abs(dir.z));
                float k = (fadeOut ? (float)(n - i) / n : 1f) / (reach > 1e-4f ? reach : 1f);
                points[i] = new Vector3(dir.x * strength.x, dir.y * strength.y, dir.z * strength.z) * k;
            }
            return e =>
            {
                float x = Mathf.Clamp01(e) * n;
                int i = Math.Min((int)x, n - 1);
                return Vector3.Lerp(points[i], points[i + 1], x - i);
            };
        }
    }
}
