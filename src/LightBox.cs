/*
 * A CanvasGroup popup that is inactive from Awake; enabling it restores opacity and input and
 * plays its tween, and Hide fades it out over 0.3 seconds before deactivating it.
 */
using UnityEngine;
using DG.Tweening;

public class LightBox : MonoBehaviour
{

	void Awake()
	{
		gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	public void Hide()
	{
		GetComponent<CanvasGroup>().DOFade(0, .3f).OnComplete(() => gameObject.SetActive(false));
	}	
	
	void OnEnable()
	{
		GetComponent<CanvasGroup>().alpha = 1;
		GetComponent<CanvasGroup>().interactable = true;
		GetComponent<CanvasGroup>().blocksRaycasts = true;
		GetComponent<DOTweenAnimation>().DOPlay();
	}	
	
	void OnDisable()
	{
		transform.localScale = Vector3.zero;
		GetComponent<CanvasGroup>().interactable = false;
		GetComponent<CanvasGroup>().blocksRaycasts = false;
		// Rewinding here lets the next OnEnable replay the tween from the start.
		GetComponent<DOTweenAnimation>().DORewind();
	}
}
