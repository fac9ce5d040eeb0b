// Stand-in for DOTween's tween controls that the game calls on a tween: Kill, Play and WaitForCompletion.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active) return;
            if (complete) t.Complete();
            t.Kill();
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null) t.Play();
            return t;
        }

        // For a coroutine's yield: waits while the tween is alive and has not completed.
        public static CustomYieldInstruction WaitForCompletion(this Tween t) { return new Completion(t); }

        sealed class Completion : CustomYieldInstruction
        {
            readonly Tween tween;
            internal Completion(Tween tween) { this.tween = tween; }
            public override bool keepWaiting { get { return tween != null && tween.active && !tween.complete; } }
        }
    }
}
