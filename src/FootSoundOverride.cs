/*
 * Holds a GroundSurface value on a GameObject; nothing here reads it.
 */
using UnityEngine;

public class FootSoundOverride : MonoBehaviour
{
	public GroundSurface surface;
}
