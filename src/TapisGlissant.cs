/*
 * Moves a character controller along dirTransform's forward direction while it stays on this
 * surface, and hands that push over to its horizontal velocity when it leaves.
 */
using UnityEngine;

public class TapisGlissant : MonoBehaviour
{

    public Transform dirTransform;

    public float forceToAdd = 50;

    public bool isActive = true;

    void ControllerStay2D(CharacterController2D controller)
    {
        if (isActive && dirTransform)
        {
            // Translate defaults to the controller's local space. For example, with forceToAdd 50
            // and a 0.02 s frame, the controller moves 1 unit.
            controller.transform.Translate(dirTransform.forward * forceToAdd * Time.deltaTime);
        }
    }

    void ControllerExit2D(CharacterController2D controller)
    {
        if (isActive)
        {
            // Only the x part of the push is added, and the vertical velocity is kept.
            Vector3 force = dirTransform.forward * forceToAdd;
            controller.velocity = new Vector2(controller.velocity.x + force.x, controller.velocity.y);
        }
    }
}
