/*
 * Serializable UnityEvent taking a Collider, so Inspector-wired handlers receive it.
 */
using System;
using UnityEngine.Events;
using UnityEngine;

[Serializable]
public class ColliderEvent : UnityEvent<Collider>
{

}
