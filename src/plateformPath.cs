/*
 * Puts the platform at the path's origin and enables the colliders under this object only while
 * its renderer is visible to a camera.
 */
using UnityEngine;

public class plateformPath : MonoBehaviour {


    public GameObject plateforme;
    public Collider2D[] cols;
	// Use this for initialization
	void Start () {
        plateforme.transform.localPosition = Vector3.zero;
        // This includes colliders on this object itself, and only those on active children.
        cols = GetComponentsInChildren<Collider2D>();
    }

    private void OnBecameVisible() {
        for (int i = 0; i < cols.Length; i++) {
            cols[i].enabled = true;
        }
    }

    private void OnBecameInvisible() {
        for (int i = 0; i < cols.Length; i++) {
            cols[i].enabled = false;
        }
    }
}
