// Stand-in for DOTween's Tween and Tweener: timing (delay, loops, ease, direction), callbacks and the start values taken when a tween first runs.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal object id, target;
        internal float duration, delay, delayElapsed, position;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal AnimationCurve easeCurve;
        internal bool relative, speedBased, autoKill = true, unscaled, isFrom;
        internal bool active = true, playing = true, backwards, startupDone, started, complete;
        internal TweenCallback onStart, onUpdate, onComplete;

        // Frame times summed in floats fall a hair short of round durations; closer than this counts as there.
        const float Slack = 1e-4f;

        // Takes the start values (and, when speed based, turns the speed into a duration).
        internal abstract void Startup();
        // Sets the target to the eased point of the current loop; loop counts the loops done for Incremental ones.
        internal abstract void Apply(float eased, int loop);

        internal float FullDuration { get { return duration <= 0f ? 0f : loops < 0 ? float.PositiveInfinity : duration * loops; } }
        internal bool TargetGone { get { return target is UnityEngine.Object o && !o; } }

        internal void Update(float dt)
        {
            if (!playing) return;
            if (!backwards && delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay - Slack) return;
                dt = delayElapsed - delay;
                delayElapsed = delay;
            }
            if (!started && !backwards)
            {
                started = true;
                Call(onStart);
                if (!active || !playing) return;
            }
            Goto(backwards ? position - dt : position + dt);
        }

        internal void Goto(float to)
        {
            if (!Render(to)) return;
            Call(onUpdate);
            if (!active) return;
            if (!backwards && position >= FullDuration)
            {
                complete = true;
                playing = false;
                Call(onComplete);
                if (autoKill && complete && active) Kill();
            }
            else if (backwards && position <= 0f) playing = false;
        }

        // Sets the target for a position on the whole timeline (all loops); no callbacks.
        internal bool Render(float to)
        {
            try
            {
                if (!startupDone)
                {
                    startupDone = true;
                    Startup();
                }
                float full = FullDuration;
                position = to < 0f ? 0f : to > full - Slack ? full : to;
                int loop = 0;
                float t = 1f;
                if (duration > 0f)
                {
                    loop = (int)(position / duration);
                    t = (position - loop * duration) / duration;
                    if (loops > 0 && loop >= loops)
                    {
                        loop = loops - 1;
                        t = 1f;
                    }
                }
                else if (loops > 0) loop = loops - 1;
                if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1f - t;
                Apply(Easing.Evaluate(ease, easeCurve, t), loopType == LoopType.Incremental ? loop : 0);
                return true;
            }
            catch (Exception e)
            {
                Debug.LogWarning("DOTween: a tween's target or getter/setter failed and the tween was killed (" + e.Message + ")");
                Kill();
                return false;
            }
        }

        // DOTween's safe mode (on by default) takes care of an error inside a callback: a warning, not an exception.
        static void Call(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception e) { Debug.LogWarning("DOTween: an error inside a tween callback was taken care of (" + e.GetType().Name + ": " + e.Message + ")\n" + e.StackTrace); }
        }

        internal void Play()
        {
            if (!active || (!backwards && complete) || (backwards && position <= 0f)) return;
            playing = true;
        }

        internal void PlayBackwards()
        {
            if (!active) return;
            backwards = true;
            complete = false;
            playing = position > 0f;
        }

        internal void Pause() { playing = false; }

        internal void Restart()
        {
            if (!active) return;
            backwards = false;
            if (startupDone) Render(0f);
            position = 0f;
            delayElapsed = 0f;
            complete = false;
            playing = active;
        }

        internal void Rewind()
        {
            if (!active) return;
            backwards = false;
            if (startupDone) Render(0f);
            position = 0f;
            delayElapsed = 0f;
            complete = false;
            playing = false;
        }

        internal void Complete()
        {
            if (!active || complete || loops < 0) return;
            delayElapsed = delay;
            backwards = false;
            if (!started)
            {
                started = true;
                Call(onStart);
            }
            Goto(float.MaxValue);
        }

        internal void Kill()
        {
            active = false;
            playing = false;
        }
    }

    public abstract class Tweener : Tween
    {
        // Turns the tween into a FROM one: the target jumps to the given value now and tweens back to where it was.
        internal virtual void MakeFrom(bool isRelative) { }
    }
}
