/*
 * Empty component with no fields or methods, so it adds no behaviour.
 */
using UnityEngine;
using Rewired;
using DG.Tweening;

public class CamZone : MonoBehaviour {

}
