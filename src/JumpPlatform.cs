/*
 * Bounces a CharacterController2D along the platform's up axis. The big bounce applies when a
 * PlayerManager's jump timer is running or jump is held; otherwise the small one applies. The
 * player's horizontal velocity is kept, the jump counter is reset, an animation is triggered and
 * the chosen sound is played.
 */
using UnityEngine;

public class JumpPlatform : MonoBehaviour {
	public AudioClip smallBounceSound;
	public AudioClip bigBounceSound;
	public Animator anim;
	public float smallJumpMagnitude = 5;
	public float JumpMagnitude = 20;
	public void ControllerEnter2D(CharacterController2D controller)
	{
		float currMagnitude;
		var playerManager = controller.GetComponent<PlayerManager> ();
		if (playerManager != null) {
			if (playerManager._states.jumpTimer > 0 || controller.GetComponent<PlayerManager> ()._inputs.jumpTouch) {
				currMagnitude = JumpMagnitude;
				if (GetComponent<AudioSource> () != null && bigBounceSound != null) {
					GetComponent<AudioSource> ().clip = bigBounceSound;
				}
			} else {
				if (GetComponent<AudioSource> () != null && smallBounceSound != null) {
					GetComponent<AudioSource> ().clip = smallBounceSound;
				}
				currMagnitude = smallJumpMagnitude;
			}
		} else {
			if (GetComponent<AudioSource> () != null && smallBounceSound != null) {
				GetComponent<AudioSource> ().clip = smallBounceSound;
			}
			currMagnitude = smallJumpMagnitude;
		}
		Vector2 jumpVeloc = (Vector2)(transform.up * currMagnitude);

		if (playerManager != null) {
			// Adding the current x velocity keeps the player's horizontal momentum through the
			// bounce.
			jumpVeloc += Vector2.right * playerManager._velocity.x;
		}

		controller.SetForce (jumpVeloc);
		// The jump counter is set to 1 only when more than one jump is allowed.
		if (playerManager != null && playerManager._params.jumpNb > 1)
			playerManager._states.currentJumpNb = 1;

		if(anim != null){
			anim.SetTrigger ("jump");
		}
		// Plays whatever clip the source holds; if the matching bounce clip is null, the previous
		// clip stays.
		if (GetComponent<AudioSource> () != null) {
			GetComponent<AudioSource> ().Play ();
		}

	}
}
