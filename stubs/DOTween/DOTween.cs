// Stand-in for DOTween's static class: creates generic tweens, finds, restarts and kills tweens by id or target, and advances every tween after each frame's Update.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            Host.afterUpdate += Update;
            Host.onReset += KillEverything;
        }

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration) { return Add(Tweens.Float(getter, setter, endValue, duration)); }
        public static Tweener To(Func<int> getter, Action<int> setter, int endValue, float duration) { return Add(Tweens.Int(getter, setter, endValue, duration)); }

        public static int Kill(object targetOrId, bool complete = false)
        {
            List<Tween> found = Find(targetOrId, null);
            foreach (Tween t in found)
            {
                if (complete) t.Complete();
                t.Kill();
            }
            return found.Count;
        }

        public static int Restart(object targetOrId)
        {
            List<Tween> found = Find(targetOrId, null);
            foreach (Tween t in found) t.Restart();
            return found.Count;
        }

        // Null when no live tween has the id.
        public static List<Tween> TweensById(object id)
        {
            var found = new List<Tween>();
            foreach (Tween t in tweens)
                if (t.active && t.id != null && t.id.Equals(id)) found.Add(t);
            return found.Count == 0 ? null : found;
        }

        internal static T Add<T>(T t) where T : Tween
        {
            tweens.Add(t);
            return t;
        }

        // Live tweens whose id or target is targetOrId (or, with an id given, whose target is targetOrId and id is id).
        internal static List<Tween> Find(object targetOrId, object id)
        {
            var found = new List<Tween>();
            foreach (Tween t in tweens)
            {
                if (!t.active) continue;
                bool match = id == null ? ReferenceEquals(t.target, targetOrId) || (t.id != null && t.id.Equals(targetOrId))
                                        : ReferenceEquals(t.target, targetOrId) && t.id != null && t.id.Equals(id);
                if (match) found.Add(t);
            }
            return found;
        }

        static void Update()
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active) continue;
                if (t.TargetGone) t.Kill();
                else t.Update(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
            }
            tweens.RemoveAll(t => !t.active);
        }

        static void KillEverything()
        {
            foreach (Tween t in tweens) t.Kill();
            tweens.Clear();
        }
    }
}
