/*
 * Entering its animator state drops each live boss to its ground height at speed units per second.
 */
using UnityEngine;
using DG.Tweening;

public class Bossw5_fallToGround : StateMachineBehaviour
{
    public float speed = 25;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (BossW5.instance) BossW5.instance.StartFall(speed);
        if (BossW6.instance) BossW6.instance.StartFall(speed);
    }
}
