/*
 * A node holding an id and links to adjacent waypoints. Its text form is its position, or the base
 * text once the GameObject is destroyed.
 */
using UnityEngine;

namespace PirateGame
{
    public class Waypoint : MonoBehaviour
    {
        public int id;

        [SerializeField] private Waypoint[] adjacentWaypoints = new Waypoint[0];

        public Waypoint[] AdjacentWaypoints
        {
            get { return adjacentWaypoints; }
            set { adjacentWaypoints = value; }
        }

        public override string ToString() => gameObject != null ? gameObject.transform.position.ToString() : base.ToString();
    }
}
