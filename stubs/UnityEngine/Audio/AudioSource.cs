// Stand-in for UnityEngine.AudioSource: what it plays and for how long, on scaled time; no sound is made.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        static readonly HashSet<AudioSource> sounding = new HashSet<AudioSource>();

        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] float m_Pitch = 1f;
        [SerializeField] bool m_Loop;
        [NonSerialized] bool playing, paused;
        [NonSerialized] float position, oneShotLeft, lastTick;

        static AudioSource()
        {
            Host.afterUpdate += CheckSounding;
            Host.onReset += sounding.Clear;
        }

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float pitch
        {
            get { return m_Pitch; }
            set
            {
                Advance();
                m_Pitch = value;
            }
        }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool isPlaying
        {
            get
            {
                if (!isActiveAndEnabled) Stop();
                Advance();
                return !paused && (playing || oneShotLeft > 0f);
            }
        }

        /// <summary>Plays the clip from its start, or resumes it after Pause.</summary>
        public void Play()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            Advance();
            bool resume = paused && playing;
            paused = false;
            if (!resume)
            {
                position = 0f;
                playing = m_Clip != null;
            }
            if (playing || oneShotLeft > 0f) sounding.Add(this);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null)
            {
                Debug.LogError("PlayOneShot was called with a null AudioClip.");
                return;
            }
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            Advance();
            oneShotLeft = Mathf.Max(oneShotLeft, clip.length);
            sounding.Add(this);
        }

        public void Stop()
        {
            playing = paused = false;
            position = oneShotLeft = 0f;
            sounding.Remove(this);
        }

        public void Pause()
        {
            Advance();
            if (playing || oneShotLeft > 0f) paused = true;
        }

        /// <summary>
        /// Playback time moves only when a member polls Advance, by scaled Time.time since the last
        /// poll times the absolute pitch; no audio is produced, unlike Unity.
        /// </summary>
        void Advance()
        {
            float dt = Mathf.Max(0f, Time.time - lastTick) * Mathf.Abs(m_Pitch);
            lastTick = Time.time;
            if (paused) return;
            oneShotLeft = Mathf.Max(0f, oneShotLeft - dt);
            if (!playing) return;
            position += dt;
            float length = m_Clip != null ? m_Clip.length : 0f;
            if (position < length) return;
            if (m_Loop && length > 0f) position %= length;
            else
            {
                playing = false;
                position = 0f;
            }
        }

        static void CheckSounding()
        {
            foreach (AudioSource s in new List<AudioSource>(sounding))
            {
                if (s.destroyed || s.owner == null) sounding.Remove(s);
                else if (!s.isPlaying && !s.paused) sounding.Remove(s);
            }
        }
    }
}
