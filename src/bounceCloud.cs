/*
 * Drives a cloud platform with DOTween animations. A character landing restarts its landing tween
 * and the fade-out tweens on its sprites, and leaving plays those fades backwards while the cloud
 * is on. Disappear moves it to layer 0 and scales its model out. After 2.5 seconds Reappear
 * restores the layer, the scale and full sprite opacity.
 */
using UnityEngine;
using DG.Tweening;

public class bounceCloud : MonoBehaviour {

	private SliderJoint2D slider;

	private SpriteRenderer[] children;

	private int layerNb;

	private bool isTurnedOn = true;

	private Transform model;

	void Awake () {

		slider = GetComponent<SliderJoint2D>();

		if(slider){
			// Anchors the slider joint at the cloud's starting x and y.
			slider.connectedAnchor =new Vector2(transform.position.x, transform.position.y);
		} 

		children = GetComponentsInChildren<SpriteRenderer>();

		// Kept so Reappear can restore the original layer after Disappear sets it to 0.
		layerNb = gameObject.layer;

		model = transform.Find("model")	;
		
	}

	void ControllerEnter2D(CharacterController2D controller)
	{
		if(GetComponent<DOTweenAnimation>()){
			GetComponent<DOTweenAnimation>().DORestartById("landing");
		}

		for(int i=0; i<children.Length; i++){
			if(children[i].GetComponent<DOTweenAnimation>() != null){
				children[i].GetComponent<DOTweenAnimation>().DORestartById("fadeOut");
			}
		}
	}

	void ControllerExit2D(CharacterController2D controller)
	{
		// Skipped while hidden, so leaving during Disappear doesn't reverse the fades.
		if(isTurnedOn){
			var tweens = GetComponentsInChildren<DOTweenAnimation>();

			foreach(var tween in tweens){
				if(tween.id == "fadeOut"){
					tween.DOPlayBackwards();
				}
			}
		}
	}

	public void Disappear()
	{
		isTurnedOn = false;

		gameObject.layer = 0;

		model.GetComponent<DOTweenAnimation>().DORestartById("ScaleOut");

		Invoke("Reappear",2.5f);
	}

	public void Reappear(){

		gameObject.layer = layerNb;

		model.GetComponent<DOTweenAnimation>().DORestartById("ScaleBack");

		isTurnedOn = true;

		// Resets every sprite to full alpha, undoing any fade left from a landing.
		for(int i=0; i<children.Length; i++){
			Color col = children[i].color;
			col.a = 1f;
			children[i].color = col;
		}
	}
}
