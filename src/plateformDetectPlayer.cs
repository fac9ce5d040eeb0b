/*
 * Parents the player to this trigger's parent while an object on the player layer is inside the
 * trigger, so the player moves with the platform, and unparents the player when that object
 * leaves.
 */
using UnityEngine;

public class plateformDetectPlayer : MonoBehaviour {
    Transform plateforme;
	
	void Start () {
        plateforme = transform.parent;
	}
	
	void OnTriggerEnter2D (Collider2D col) {
        if (col.gameObject.layer == LayerMask.NameToLayer("player")) {
            parentPlayer();
        }
    }

    void OnTriggerExit2D(Collider2D col) {
        if (col.gameObject.layer == LayerMask.NameToLayer("player")) {
            unParentPlayer();
        }
    }

    public void parentPlayer() {
        Manager.MasterGame.player.transform.parent = plateforme;
    }
    public void unParentPlayer() {
        // The player is moved to the scene root rather than back to any earlier parent.
        Manager.MasterGame.player.transform.parent = null;
    }
}
