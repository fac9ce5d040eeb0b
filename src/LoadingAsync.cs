/*
 * Drives a transition screen from static fields set by other code. A caller sets sceneString,
 * activeScreen and LaunchScreen. Update then shows the message and visual for that screen code and
 * starts LoadNewScene once. The coroutine clears the statics, waits one second, and loads the
 * scene asynchronously while the text alpha keeps pulsing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingAsync : MonoBehaviour {
	/// <summary>
	/// Named constants exist only for codes 2 and 3; codes 1 and 4 are compared as plain literals
	/// in Update.
	/// </summary>
	public static class Screens { public const int Ready = 2, None = 3; }
	public static string sceneString;
	public static bool LaunchScreen;
	public static int activeScreen;
	[SerializeField]
	public Text loadingText;
	public GameObject Casque;
	public GameObject[] ScreenFade;
	/// <summary>
	/// Latch that keeps the coroutine from starting more than once on this instance.
	/// </summary>
	bool loadScene;
	Animator animatorText;
	WaitForSeconds w =  new WaitForSeconds(1f);

	// Use this for initialization
	void Start () {
		animatorText = loadingText.GetComponent<Animator> ();
	}
	
	// Update is called once per frame
	void Update () {

		// Only codes 1 to 4 start loading; any other code leaves the launch pending.
		if (LaunchScreen && !loadScene) {
			if (activeScreen == 1) {
				loadingText.text = "Loading";
				animatorText.SetTrigger ("Loading");
				loadScene = true;
				ScreenFade [Random.Range (0, ScreenFade.Length)].gameObject.SetActive (true);

				StartCoroutine (LoadNewScene ());

			} else if (activeScreen == Screens.Ready) {
				loadingText.text = "Ready !";
				animatorText.SetTrigger ("Ready");
				loadScene = true;
				Casque.gameObject.SetActive (true);
				StartCoroutine (LoadNewScene ());
			} else if (activeScreen == Screens.None) {
				//Death
				loadingText.text = " ";
				loadScene = true;
				StartCoroutine (LoadNewScene ());
			}
			else if (activeScreen == 4) {
				//Final Score
				if (GameData.instance.tempLevel.GoldenStage) {
					loadingText.text = "100 % Excellent !";
				} else if (GameData.instance.tempLevel.starCount == 3) {
					loadingText.text = "Very nice score !";
				} else if (GameData.instance.tempLevel.starCount == 2) {
					loadingText.text = "Good Job !";
				} else if (GameData.instance.tempLevel.starCount == 1) {
					loadingText.text = "Great !";
				} else{
					loadingText.text = "Nice !";
				}

				animatorText.SetTrigger ("Loading");
				loadScene = true;
				ScreenFade [Random.Range (0, ScreenFade.Length)].gameObject.SetActive (true);

				StartCoroutine (LoadNewScene ());

			}
		}


		if (loadScene) {
			// PingPong makes alpha ramp from 0 to 1 and back over each two-second cycle.
			loadingText.color = new Color (loadingText.color.r, loadingText.color.g, loadingText.color.b, Mathf.PingPong (Time.time, 1));
		}
	}

	IEnumerator LoadNewScene(){
		// Clearing the statics means a new launch needs the caller to set them again.
		activeScreen = 0;
		LaunchScreen = false;
		yield return w;
		AsyncOperation async = SceneManager.LoadSceneAsync (sceneString);

		// Yields one frame at a time until the scene load finishes.
		while (!async.isDone) {
			yield return null;
		}
	}
}
