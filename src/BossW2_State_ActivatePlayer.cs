/*
 * Starts the fight through BossW2.ActivatePlayer when its animator state exits.
 */
using UnityEngine;

public class BossW2_State_ActivatePlayer : StateMachineBehaviour
{
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		BossW2.instance.ActivatePlayer();
	}
}
