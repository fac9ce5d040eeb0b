/*
 * Marks a collider as a crush zone and links it back to its Stomp.
 */
using UnityEngine;

public class StompZone : MonoBehaviour {

	public Stomp stomp;
}
