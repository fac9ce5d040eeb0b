// Stand-in for UnityEngine.AudioClip: a sound's name and length; it holds no samples.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        int lengthSamples, frequency;

        AudioClip() { }

        public float length { get { return frequency > 0 ? (float)lengthSamples / frequency : 0f; } }

        /// <summary>As Unity's: a clip of lengthSamples samples at frequency Hz (the host's way to make one).</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, lengthSamples = lengthSamples, frequency = frequency };
        }
    }
}
