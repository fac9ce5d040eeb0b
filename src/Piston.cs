/*
 * Each frame, in edit mode as well as play mode, turns this object so that its chosen local axis
 * points from it toward the target transform.
 */
using UnityEngine;
[ExecuteInEditMode]
public class Piston : MonoBehaviour {

    public enum axes { x, y, z };
    public Transform cible;
    public Vector3 direction;
    public Piston.axes monaxes;

	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        direction = cible.position - transform.position;

        // Setting right, up or forward rotates the whole transform, so the other two axes also
        // follow.
        if (monaxes == Piston.axes.x) {
            transform.right = direction;
        }
        if (monaxes == Piston.axes.y) {
            transform.up = direction;
        }
        if (monaxes == Piston.axes.z) {
            transform.forward = direction;
        }
    }

}
