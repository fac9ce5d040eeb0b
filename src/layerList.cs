/*
 * A single shared instance caching the layer masks for four named layers, looked up once when the
 * class is first used.
 */
using UnityEngine;

public class layerList
{
	public static readonly layerList layers = new layerList();

	public LayerMask ground = LayerMask.GetMask("ground");
	public LayerMask oneWayCollider = LayerMask.GetMask("oneWayCollider");
	public LayerMask TrigZone = LayerMask.GetMask("TrigZone");
	public LayerMask ennemys = LayerMask.GetMask("ennemys");
}
