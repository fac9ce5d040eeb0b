/*
 * Holds the entry and exit Node of a side path for other code to read.
 */
using DG.Tweening;
using UnityEngine;

public class WorldChildPath : MonoBehaviour
{
	public Node entryNode;
	public Node exitNode;

}
