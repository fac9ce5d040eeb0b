using UnityEngine;

namespace PirateGame
{
    /// <summary>
    /// The roll-ball's roll controller: the held buttons Left/Right/Forward/Back roll it on the
    /// floor at a fixed speed.
    /// </summary>
    public class BallRoller : MonoBehaviour
    {
        public float speed = 6f;

        void Update()
        {
            float x = (Input.GetButton("Right") ? 1f : 0f) - (Input.GetButton("Left") ? 1f : 0f);
            float z = (Input.GetButton("Forward") ? 1f : 0f) - (Input.GetButton("Back") ? 1f : 0f);
            GetComponent<Rigidbody>().velocity = new Vector3(x, 0f, z) * speed;
        }
    }
}
