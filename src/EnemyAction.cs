/*
 * Shoot raises the OnShoot callback, doing nothing when nobody has subscribed.
 */
using UnityEngine;

public class EnemyAction : MonoBehaviour
{
    public System.Action OnShoot;
    public void Shoot()
    {
        if (OnShoot != null) OnShoot();
        
    }
}
