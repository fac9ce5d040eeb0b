/*
 * On entering its state, tweens the ArthixBoss currentWeight toward 1 over 0.5 s and fires shootNb
 * small rockets when that tween completes. Exit kills that tween, so leaving early fires nothing,
 * then eases the weight back to 0.
 */
using UnityEngine;
using DG.Tweening;

public class Bossw6_Teleportations_Shoot : StateMachineBehaviour {

    float startWeight;
    ArthixBoss arthix;
    Tween enterTween;

    public ShootType shootType;
    public int shootNb = 1;

    public bool resetTeleport;

    public enum ShootType { smallMissile, BigShoot, Lazer}

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		arthix = animator.GetComponentInParent<ArthixBoss>();
		enterTween = DOTween.To(() => {
			return startWeight;
		}, x => {
			arthix.currentWeight = x;
		}, 1f, 0.5f).SetEase(Ease.InOutSine).OnComplete(() => {
			BossW6.instance.boss.GetComponentInChildren<ArthixBoss>().FireSmallRockets(shootNb);
		});
        // Lets a shooting state restart the teleport count at 0.
        if(resetTeleport)
            animator.SetInteger("NumberOfTeleportations", 0);
    }

    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		enterTween.Kill();
		// The fade starts from the animator layer weight, not from currentWeight.
		DOTween.To(() => {
			return animator.GetLayerWeight(layerIndex);
		}, x => {
			arthix.currentWeight = x;
		}, 0f, 0.5f).SetEase(Ease.InOutSine);
	}
}
