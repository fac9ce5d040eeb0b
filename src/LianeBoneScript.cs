/*
 * Passes its own collider and the player to Liane so the touched segment can be identified.
 */
using UnityEngine;

public class LianeBoneScript : MonoBehaviour
{
	public Liane liane;

	public void StartLiane (PlayerManager player)
	{
		liane.OnLianeEnter(GetComponent<Collider2D>(), player);
	}
}
