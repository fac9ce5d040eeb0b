/*
 * While a Player-tagged collider is inside the trigger, all of this renderer's materials fade
 * toward hideTo, then back to full alpha on exit. DOTween drives the fade with an id unique to
 * this instance.
 */
using DG.Tweening;
using UnityEngine;

public class HiddenArea : MonoBehaviour
{
	Material[] mats;
	float alpha = 1;
	[Range(0,1)]
	public float hideTo = 0.4f;
	public float hideSpeed = 4;
	public float showSpeed = 1;

	void Start () {
		mats = GetComponent<Renderer> ().materials;
	}
	void OnTriggerEnter2D(Collider2D col)
	{
		if(col.CompareTag("Player")){
			Hide();
		}
	}
	void OnTriggerExit2D(Collider2D col)
	{
		if (col.CompareTag ("Player")) {
			Show ();
		}
	}
	void Hide()
	{
		// Killing the tween by id first stops an opposite fade in progress, and the new tween
		// starts from the current alpha. SetSpeedBased makes hideSpeed a rate rather than a
		// duration.
		DOTween.Kill ("HiddenAreaAlpha" + gameObject.GetInstanceID (), false);
		DOTween.To(() => alpha, x => updateAlpha(x), hideTo, hideSpeed).SetSpeedBased().SetEase(Ease.InOutSine).SetId("HiddenAreaAlpha" + gameObject.GetInstanceID ());
	}
	void Show()
	{
		DOTween.Kill ("HiddenAreaAlpha" + gameObject.GetInstanceID (), false);
		DOTween.To(() => alpha, x => updateAlpha(x), 1, showSpeed).SetSpeedBased().SetEase(Ease.InOutSine).SetId("HiddenAreaAlpha" + gameObject.GetInstanceID ());
	}
	void updateAlpha(float val)
	{
		alpha = val;
		foreach (var mat in mats) {
			Color c = mat.color;
			c.a = alpha;
			mat.color = c;
		}
	}
}
