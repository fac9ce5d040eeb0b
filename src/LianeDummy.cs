/*
 * Raises onLianeExit with its own collider; the null check covers the case of no subscribers.
 */
using System;
using UnityEngine;

public class LianeDummy : MonoBehaviour
{

	public event System.Action<Collider2D> onLianeExit;
	public Liane liane;

	public void LianeExit ()
	{
		if (onLianeExit != null)
		{
			onLianeExit(GetComponent<Collider2D>());
		}
	}
}
