/*
 * Serializable data that pairs a ground surface with its left-foot, right-foot and landing clips.
 */
using System;
using UnityEngine;

[Serializable]
public class FootSound
{
	public GroundSurface surface;

	public AudioClip leftFoot;

	public AudioClip rightFoot;

	public AudioClip land;
}
