// Stand-in for Rewired.ComponentControls.TouchJoystick: an on-screen stick whose value the host sets.
using UnityEngine;

namespace Rewired.ComponentControls
{
    public class TouchJoystick : MonoBehaviour
    {
        internal Vector2 value;

        public Vector2 GetValue() { return value; }
    }
}
