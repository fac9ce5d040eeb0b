using UnityEngine;
using DG.Tweening;

/// <summary>
/// Swings a player attached to the pivot back and forth with chained DOTween rotations until the
/// pivot is killed elsewhere.
/// </summary>
public class BarreGym : MonoBehaviour
{
    public Transform pivot;

    public Transform dummy;
    public Vector3 lastDummyPos;

    private Vector3 localPos;

    public float currentAngle;
    public Vector3 currentVelocity;

    public float rotateToAngle = 130;

    public float swingTime = 1;

    private void Start()
    {
        Vector3 pos = transform.position;
        pos.z = 0;
        transform.position = pos;
    }

    private float dir = 1;

    public float horizontalSpeed = 8;

    public void InitBarreGym(PlayerManager player)
    {
        pivot.DOKill();
        // Killing the running tween and resetting the pivot first keeps an earlier swing from
        // adding its rotation to this one.
        ResetPos();

        // Calcule l'angle entre le joueur et la barre
        player.transform.eulerAngles = Vector3.zero;
        // Measured with the player upright so the angle reflects where the foot hangs relative to
        // the bar.
        float angle = Vector2.Angle(-Vector2.up, (player._dummies.LeftFoot.position - transform.position));
        // Signe l'angle en fonction de si le joueur est à droite ou à gauche de la barre
        if (player.transform.position.x < transform.position.x)
            angle = -angle;

        // Attache le joueur au centre de rotation
        player.transform.SetParent(pivot);
        player.transform.localEulerAngles = Vector3.zero;

        // On recupère la position local du joueur qui nous permettra d'avoir toujours la même offset par rapport à la main de sarah, donc on procède temps qu'il est attaché
        localPos = player.transform.position - player._dummies.GymHang.position;
        // Offset taken while parented so the hang point keeps the same position relative to the
        // pivot during the swing.
        player.transform.localPosition = localPos;

        dir = -Mathf.Sign(angle);

        // On rotate de l'angle trouvé précedement pour revenir à 0
        pivot.Rotate(transform.forward * angle);
        // Puis on le tourne d'une quantité variable en s'assurant que l'angle passe bien par 0 lors du swing

        float correctedAngle = rotateToAngle + Mathf.Abs(angle);

        // Time scales with the arc: with 130 and a 20 degree start, 150 / 260 of swingTime.
        float fixedTime = swingTime * correctedAngle / (rotateToAngle * 2f);

        // Each rotation ends by starting the next in the opposite direction, so the swing never
        // stops by itself.
        pivot.DORotate(Vector3.forward * correctedAngle * dir, fixedTime, RotateMode.LocalAxisAdd).OnComplete(() => Swing(-dir, player)).OnUpdate(() => UpdateStatus(player));
        player.sounds.Play(dir == 1 ? player.sounds.BarreGymForward : player.sounds.BarreGymBackwards, true);
    }

    void Swing(float newDir, PlayerManager player)
    {
        float angle = Vector2.Angle(Vector2.up, pivot.up);

        if (player.transform.position.x < transform.position.x)
            angle = -angle;

        float correctedAngle = rotateToAngle + Mathf.Abs(angle);

        dir = newDir;

        if (dir == -1)
            correctedAngle -= 25;

        pivot.DORotate(Vector3.forward * correctedAngle * dir, swingTime, RotateMode.LocalAxisAdd).SetEase(Ease.InOutQuad).OnComplete(() => Swing(-dir, player)).OnUpdate(() => UpdateStatus(player));
        player.sounds.Play(dir == 1 ? player.sounds.BarreGymForward : player.sounds.BarreGymBackwards, true);
    }

    void UpdateStatus(PlayerManager player)
    {
        currentAngle = Vector2.Angle(Vector2.up, pivot.up);

        if (player.transform.position.x < transform.position.x)
            currentAngle = -currentAngle;

        if (dummy != null && Time.deltaTime != 0)
        {
            currentVelocity = (dummy.position - lastDummyPos) / Time.deltaTime;

            if (Mathf.Abs(currentAngle) >= 90)
                currentVelocity.x = 0;

            lastDummyPos = dummy.position;
        }

        // Overwrites the x computed above; horizontal speed depends only on how far the player is
        // tilted and on which side.
        currentVelocity.x = Mathf.Abs(Vector3.Dot(-player.transform.up, Vector3.right)) * horizontalSpeed * Mathf.Sign(currentAngle);

    }

    public void ResetPos()
    {
        pivot.rotation = Quaternion.identity;
    }
}
