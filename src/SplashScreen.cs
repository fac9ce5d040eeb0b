/*
 * Runs the splash screen. It creates the GameData prefab if no GameData exists, then a coroutine
 * animates the loading slider through timed stages while starting the PlayFab login and recording
 * progress in loadingStep. After the tweens it sets static fields on LoadingAsync that request the
 * MainMenu scene with the map screen active.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SplashScreen : MonoBehaviour {

    public static SplashScreen instance;

    public GameObject gameDataPrefab;

    public Slider loadingSlider;
    public Text slideTxt;

    public LoadingStep loadingStep;

	// Use this for initialization
	 void Awake () {

        instance = this;
        loadingSlider.value = 0;
    }

    private IEnumerator Start()
    {
        // This is skipped when GameData.instance is already set or no prefab is assigned.
        if (GameData.instance == null && gameDataPrefab != null)
        {
            GameObject.Instantiate(gameDataPrefab);
        }

        yield return new WaitForSeconds(.1f);
        StartCoroutine(LoadSteps());
    }

    public IEnumerator LoadSteps()
    {
        float waitTime = 0.35f;


        yield return new WaitForSeconds(waitTime);

        Tween SlideTween = loadingSlider.DOValue(0.2f, waitTime).SetEase(Ease.Linear);
        yield return SlideTween.WaitForCompletion();





        
            loadingStep = LoadingStep.Connecting;

            slideTxt.text = "Connecting...";

            PlayFabManager.instance.Login();
        
        SlideTween = loadingSlider.DOValue(0.4f, waitTime).SetEase(Ease.Linear);


        yield return SlideTween.WaitForCompletion();




        // loadingStep becomes GooglePlay only when reachability is verified; otherwise it stays
        // Connecting.
        if (InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified)
        {
            //si jamais on a de la co
            loadingStep = LoadingStep.GooglePlay;

        }

        slideTxt.text = "Loading data...";
        // The timeline in seconds: wait 0.35, tween to 0.2 over 0.35, to 0.4 over 0.35, to 0.8
        // over 2.8, then to 1 over 1.05.
        SlideTween = loadingSlider.DOValue(0.8f, waitTime * 8).SetEase(Ease.Linear);

        yield return SlideTween.WaitForCompletion();

        SlideTween = loadingSlider.DOValue(1f, waitTime * 3).SetEase(Ease.Linear);

        // These fields are set as soon as the final tween starts, without waiting for it to
        // finish.
        LoadingAsync.LaunchScreen = true;
        LoadingAsync.sceneString = "MainMenu";
        LoadingAsync.activeScreen = GuiManager.Activated.Map;
    }

    public enum LoadingStep
    {
        Init,
        Connecting,
        GooglePlay,
        Facebook,
        LoadingDataFromWeb,
        LoadingDataFromLocal
    }
}
