// Stand-in for Rewired.Player: each action is the engine stand-in's Input button or axis of the same name (an axis also reads the buttons NAME+ and NAME-).
using UnityEngine;

namespace Rewired
{
    public class Player
    {
        internal Player() { }

        public bool GetButton(string actionName) { return Input.GetButton(actionName); }
        public bool GetButtonDown(string actionName) { return Input.GetButtonDown(actionName); }
        /// <summary>The axis, else its positive and negative buttons ("Horizontal+", "Horizontal-") as a keyboard map gives them.</summary>
        public float GetAxis(string actionName)
        {
            float v = Input.GetAxis(actionName);
            return v != 0f ? v : (Input.GetButton(actionName + "+") ? 1f : 0f) - (Input.GetButton(actionName + "-") ? 1f : 0f);
        }
    }
}
