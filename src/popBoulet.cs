/*
 * Launches balls from a spawn point in two ways. While the object is upright, a timer fires a fast
 * ball every 2 s if the previous one is gone. When it tips past the threshold, a single slow ball
 * replaces any earlier slow ball, and another is allowed only after the object returns upright.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using DG.Tweening;


public class popBoulet : MonoBehaviour {

    public GameObject boulet;
    public GameObject pos;
    public bool popped;
    GameObject bouletDirigeable;
    GameObject bouletMechant;
    public bool actif = true;
    bool canPop = true;
    public int vitesseBoulet = 20;

    void Start() {
        StartCoroutine(tire());
    }

    void Update() {
        // localRotation.z is a quaternion component, not an angle. For a pure z rotation it equals
        // sin(angle/2), so 0.1 is about 11.5 degrees.
        actif = (this.gameObject.transform.localRotation.z < 0.1f);

        if (actif) {
            popped = false;
        }
        // This is true for only one frame per tilt, because popped is set right after the spawn.
        canPop = (!actif && !popped);

        if (canPop) {
            if (bouletDirigeable != null){
                Destroy(bouletDirigeable);
            }
            bouletDirigeable = Instantiate(boulet, pos.transform.position, pos.transform.rotation);
            bouletDirigeable.GetComponent<Rigidbody2D>().velocity = new Vector2(pos.transform.right.x, pos.transform.right.y) * 3f;
            popped = true;
        }
    }

    IEnumerator tire() {
        while (true) {
            yield return new WaitForSeconds(2f);
            // A new fast ball appears only once the previous one has been destroyed.
            if (actif &&  bouletMechant== null) {
                bouletMechant = Instantiate(boulet, pos.transform.position, pos.transform.rotation);
                bouletMechant.GetComponent<Rigidbody2D>().velocity = new Vector2(pos.transform.right.x, pos.transform.right.y) * vitesseBoulet;
            }
        }
    }
}
