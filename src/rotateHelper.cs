/*
 * Starts an endless tween toward the given rotation over duree seconds, in local or world space,
 * with the chosen easing.
 */
using UnityEngine;
using DG.Tweening;

public class rotateHelper : MonoBehaviour
{
    public Vector3 rotation;
    public float duree;
    public Space space;
    public Ease easetype = Ease.Linear;

    void Start()
    {
        if (space == Space.Self)
        {
            // SetLoops(-1) repeats the tween forever, each loop starting again from the initial
            // rotation.
            transform.DOLocalRotate(rotation, duree).SetLoops(-1).SetEase(easetype);
        }
        else
        {
            transform.DORotate(rotation, duree).SetLoops(-1).SetEase(easetype);
        }
    }
}
