using UnityEngine;

public class Bossw5_NextPhase : StateMachineBehaviour
{
    public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
    {
        // Called once each time the sub-state machine is entered.
        BossW5.instance.NextPhase();
    }
}
