// Stand-in for UnityEngine.AnimatorStateInfo: the name, hashes and time of an Animator layer's current state.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        readonly string path;
        readonly float time, stateLength;

        internal AnimatorStateInfo(string path, float time, float length)
        {
            this.path = path;
            this.time = time;
            stateLength = length;
        }

        string shortName { get { return path.Substring(path.LastIndexOf('.') + 1); } }

        public float length { get { return stateLength; } }
        public float normalizedTime { get { return stateLength > 0f ? time / stateLength : 0f; } }

        /// <summary>
        /// Compares strings, where Unity compares the name's hash with the state's hashes.
        /// </summary>
        public bool IsName(string name)
        {
            if (path == null || name == null) return false;
            return name == path || name == shortName || name == path.Substring(0, path.IndexOf('.') + 1) + shortName;
        }
    }
}
