/*
 * Aims both of the boss's hands at the player through inverse kinematics, and fires timed volleys
 * of pooled rockets from alternating hand points. FireSmallRockets starts the coroutine. After the
 * last rocket, the coroutine sets the animator's Next trigger so the state machine can move on,
 * and with zero rockets that trigger fires at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ez.Pooly;

public class ArthixBoss : MonoBehaviour
{
    public Transform[] handDummies;

    [Header("Rocket")]
    public Transform rocketPrefab;
    public Transform rocketMuzzlePrefab;
    public Transform rocketImpactPrefab;

    public float currentWeight;

    private Animator animator;

    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnAnimatorIK(int layerIndex)
    {
        if (animator == null || Manager.MasterGame.player == null)
            return;

        // currentWeight blends IK against the animation: 0 leaves the hands animated, and 1 pins
        // both hands one unit above the player's position.
        animator.SetIKPositionWeight(AvatarIKGoal.RightHand, currentWeight);
        animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, currentWeight);

        animator.SetIKPosition(AvatarIKGoal.RightHand, Manager.MasterGame.player.transform.position + Vector3.up);
        animator.SetIKPosition(AvatarIKGoal.LeftHand, Manager.MasterGame.player.transform.position + Vector3.up);
    }

    public void FireSmallRockets(int nb, float wait = 0.3f)
    {
        StartCoroutine(FireSmallRocketCoroutine(nb, wait));
    }

    public IEnumerator FireSmallRocketCoroutine(int nbOfRockets, float waitBetween = 0.3f)
    {
        for (int i = 0; i < nbOfRockets; i++)
        {
            // The angle is recomputed for every rocket, so each one aims where the player is at
            // its own firing moment.
            float rotation = Helpers.GetAngle(Vector2.up, Manager.MasterGame.player.transform.position - transform.position);

            // Even shots use handDummies[0] and odd shots use handDummies[1], so any volley of two
            // or more rockets needs both entries.
            var shootPos = i % 2 != 0 ? handDummies[1] : handDummies[0];

            Pooly.Spawn(rocketMuzzlePrefab, shootPos.position, shootPos.rotation);
            Transform rocket = Pooly.Spawn(rocketPrefab, shootPos.position, Quaternion.Euler(Vector3.forward * rotation));

            Debug.Log("Fire");

            yield return new WaitForSeconds(waitBetween);
        }

        animator.SetTrigger("Next");

        yield return null;
    }
}
