// Stand-in for UnityEngine.Audio.AudioMixerSnapshot: a named state of a mixer; TransitionTo makes it the mixer's current one.
namespace UnityEngine.Audio
{
    public class AudioMixerSnapshot : Object
    {
        internal AudioMixerSnapshot(AudioMixer mixer, string name)
        {
            audioMixer = mixer;
            this.name = name;
        }

        public AudioMixer audioMixer { get; }

        public void TransitionTo(float timeToReach) { audioMixer.currentSnapshot = this; }
    }
}
