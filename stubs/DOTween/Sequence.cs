// Stand-in for DOTween's Sequence: tweens placed on one timeline and driven by it (the game gets them from DOJump).
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        readonly List<KeyValuePair<float, Tween>> parts = new List<KeyValuePair<float, Tween>>();

        internal Sequence() { ease = Ease.Linear; }

        internal void Insert(float at, Tween part)
        {
            parts.Add(new KeyValuePair<float, Tween>(at, part));
            duration = Math.Max(duration, at + part.FullDuration);
        }

        internal override void Startup() { }

        internal override void Apply(float eased, int loop)
        {
            float at = eased * duration;
            foreach (var part in parts)
                if (part.Value.active && (at >= part.Key || part.Value.startupDone)) part.Value.Render(at - part.Key);
        }
    }
}
