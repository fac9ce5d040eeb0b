// Stand-in for Rewired.Player: each action is the engine stand-in's Input button or axis of the same name.
using UnityEngine;

namespace Rewired
{
    public class Player
    {
        internal Player() { }

        public bool GetButton(string actionName) { return Input.GetButton(actionName); }
        public bool GetButtonDown(string actionName) { return Input.GetButtonDown(actionName); }
        public float GetAxis(string actionName) { return Input.GetAxis(actionName); }
    }
}
