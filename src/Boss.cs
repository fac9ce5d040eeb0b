/*
 * Holds one scene-wide boss reference set in Awake, plus combat flags toggled by the BossPhase
 * state behaviours. StartCombat hands input back to the player.
 */
using UnityEngine;

public class Boss : MonoBehaviour
{
    public static Boss instance;

    public bool hasStarted = false;
    public bool isHit = false;
    public bool death = false;
    public bool jump = false;

    public Transform bossRoomLeft;
    public Transform bossRoomRight;

    void Awake()
    {
        instance = this;
    }

    public void StartCombat()
    {
        Manager.MasterGame.player._states.activeInputs = true;
        hasStarted = true;
    }
}
