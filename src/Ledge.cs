/*
 * Marks a ledge with a direction. In the editor it draws a red 3-unit line left or right, and none
 * for Default.
 */
using UnityEngine;

public class Ledge : MonoBehaviour
{
	public enum LedgeDir
	{
		Default,
		Left,
		Right,
	}
	public LedgeDir ledgeDir;
	void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		if(ledgeDir == LedgeDir.Left){
			Gizmos.DrawLine(transform.position, transform.position - Vector3.right * 3);
		}
		if(ledgeDir == LedgeDir.Right){
			Gizmos.DrawLine(transform.position, transform.position + Vector3.right * 3);
		}
	}
}
