/*
 * Drops a ceiling spider when the player enters its detection trigger. This happens once, and only
 * if reverse is set: the spider turns to face the player, switches on gravity and tweens its model
 * upside-down. When the flip ends, the enemy's automatic flipping is turned back on.
 */
using UnityEngine;
using DG.Tweening;

public class Spider : MonoBehaviour
{
    public DummyManager detectPlayer;
    public bool reverse;
    public GameObject modelParent, model;

    enemy ennemi;
    bool hasFallen;

    void Awake()
    {
        detectPlayer.onTriggerEnterEvent += fallDown;
    }

    private void Start()
    {
        ennemi = GetComponent<enemy>();
    }

    void fallDown(Collider2D col)
    {
        if (reverse && !hasFallen && col.CompareTag("Player"))
        {
            ennemi.autoFlip = false;
            hasFallen = true;
            // Flips only when the player is on the side opposite the current facing; for example,
            // a spider at x=5 facing 1 with the player at x=2 turns around.
            if ((transform.position.x > col.transform.position.x && ennemi.facing == 1) || (transform.position.x < col.transform.position.x && ennemi.facing == -1))
                ennemi.flip(true);

            float newAngle = ennemi.facing == 1 ? ennemi.rightAngle : ennemi.leftAngle;

            reverse = false;
            GetComponent<Rigidbody2D>().gravityScale = 1;   
            modelParent.transform.DORotate(Vector3.right * 180, 0.8f, RotateMode.LocalAxisAdd).SetDelay(0.2f).SetEase(Ease.OutCubic).OnComplete(() => { ResetAutoFlip(); });
            Vector3 rotation = model.transform.localEulerAngles;
            rotation.y = newAngle;
            model.transform.DOLocalRotate(rotation, 0.8f).SetDelay(0.2f).SetEase(Ease.InOutSine);
        }
    }

    void ResetAutoFlip()
    {
        ennemi.autoFlip = true;
    }
}
