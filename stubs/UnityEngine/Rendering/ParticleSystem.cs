// Stand-in for UnityEngine.ParticleSystem: whether it plays, and the particles Emit made until their lifetime ends; it simulates nothing else.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        const float lifetime = 5f;

        [SerializeField] float m_StartSize = 1f;
        [NonSerialized] bool playing;
        [NonSerialized] List<KeyValuePair<float, int>> alive = new List<KeyValuePair<float, int>>();

        public float startSize { get { return m_StartSize; } set { m_StartSize = value; } }
        public bool isPlaying { get { return playing && gameObject.activeInHierarchy; } }
        /// <summary>Particles made by Emit that are still alive (each lives 5 s of scaled time, Unity's default).</summary>
        public int particleCount
        {
            get
            {
                alive.RemoveAll(p => p.Key <= Time.time);
                return alive.Sum(p => p.Value);
            }
        }

        public void Play(bool withChildren = true) { foreach (ParticleSystem p in Systems(withChildren)) p.playing = true; }
        public void Stop(bool withChildren = true) { foreach (ParticleSystem p in Systems(withChildren)) p.playing = false; }
        public void Clear(bool withChildren = true) { foreach (ParticleSystem p in Systems(withChildren)) p.alive.Clear(); }
        public void Emit(int count) { if (count > 0) alive.Add(new KeyValuePair<float, int>(Time.time + lifetime, count)); }

        ParticleSystem[] Systems(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }
    }
}
