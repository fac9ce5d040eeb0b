using System;
using UnityEngine;

/// <summary>
/// Sits on the Animator's object; the attack clips' animation events call its methods, which
/// raise the matching event or switch weaponActive.
/// </summary>
public class AttackEvents : MonoBehaviour
{
    public event Action OnHit;
    public event Action OnSpawn;
    public event Action OnThrow;

    public bool weaponActive;

    public void Hit()
    {
        if (OnHit != null) OnHit();
    }

    public void Spawn()
    {
        if (OnSpawn != null) OnSpawn();
    }

    public void Throw()
    {
        if (OnThrow != null) OnThrow();
    }

    public void WeaponOn()
    {
        weaponActive = true;
    }

    public void WeaponOff()
    {
        weaponActive = false;
    }
}
