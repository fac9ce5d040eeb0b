using UnityEngine;
using DG.Tweening;

public class Rouleaux_Mine : MonoBehaviour {

    public bool invertRoll;

    Tween rouleau;
    Tween rouleau_stop;

    void OnTriggerStay2D(Collider2D col)
    {
        if (col.CompareTag("Player"))
        {
            if (rouleau != null) { rouleau.Kill(); }
            float sens = invertRoll ? -1 : 1;
            // Each frame the player stays, the previous tween is killed and a new 720° spin
            // starts from there.
            rouleau = rouleau_stop = transform.DOLocalRotate(Vector3.forward * 720 * sens, 360, RotateMode.LocalAxisAdd).SetSpeedBased(true).SetEase(Ease.OutQuad);
        }
    }
}
