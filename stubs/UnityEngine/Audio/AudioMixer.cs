// Stand-in for UnityEngine.Audio.AudioMixer: its snapshots (the first is current at start) and the values of its exposed parameters.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly List<AudioMixerSnapshot> snapshots = new List<AudioMixerSnapshot>();
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        /// <summary>Host: a mixer with these snapshots and exposed parameters (each starting at 0 dB).</summary>
        public AudioMixer(string name, string[] snapshotNames, params string[] exposedParameters)
        {
            this.name = name;
            foreach (string s in snapshotNames) snapshots.Add(new AudioMixerSnapshot(this, s));
            foreach (string p in exposedParameters) parameters[p] = 0f;
            currentSnapshot = snapshots.FirstOrDefault();
        }

        /// <summary>Host: the snapshot names, in order.</summary>
        public string[] snapshotNames { get { return snapshots.Select(s => s.name).ToArray(); } }
        /// <summary>Host: the snapshot last transitioned to.</summary>
        public AudioMixerSnapshot currentSnapshot { get; internal set; }

        public AudioMixerSnapshot FindSnapshot(string name) { return snapshots.FirstOrDefault(s => s.name == name); }

        public bool SetFloat(string name, float value)
        {
            if (!parameters.ContainsKey(name)) return false;
            parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) { return parameters.TryGetValue(name, out value); }
    }
}
