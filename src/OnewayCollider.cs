/*
 * Defines a component type that holds no fields or behaviour of its own.
 */
using UnityEngine;

public class oneWayCollider : MonoBehaviour 
{

}
