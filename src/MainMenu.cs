using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
#if MOBILE
using UnityEngine.iOS;
using NSPopover;
#endif
using I2.Loc;
using TMPro;
using Facebook.Unity;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;
/// <summary>
/// Main Menu Manager.
/// 
/// This class handle the main menu logic ( except the survival play button which is in Survival.cs )
/// </summary>

public class MainMenu : MonoBehaviour {

#region Variables

private static readonly int state_ShowSocial = Animator.StringToHash("ShowSocial");
private static readonly int state_ShowOptions = Animator.StringToHash("ShowOptions");

public static MainMenu instance;

private Animator anim;

private bool SocialVisible;
public Button fbConnectButton;

public GameObject gameDataPrefab;

private WaitForSeconds w = new WaitForSeconds(0.1f);

public Transform[] mainButtons;

#endregion

  

	void Awake ()
	{

        instance = this;

        SocialManager.OnFacebookConnect += OnAuth;
		SocialManager.OnFacebookLogOut += OnLogOut;

        if (GameData.instance == null && gameDataPrefab != null)
            Instantiate(gameDataPrefab);
    }

	void Start ()
	{
		anim = GetComponent<Animator>();


		

        UpdateConnectButton();

 	    StartCoroutine(ShowMainButtons());
    }

    private WaitForSeconds wait1 = new WaitForSeconds(1);
  
    /**	Show The buttons  **/
    IEnumerator ShowMainButtons()
	{
		for (int i = 0; i < mainButtons.Length; i++)
		{
			if(mainButtons[i].GetComponent<DoozyUI.UIElement>() != null)
			{
				yield return w;
				mainButtons[i].GetComponent<DoozyUI.UIElement>().Show (false);
			}
			else
			{
				mainButtons[i].DOScale (0,.6f).From().SetDelay ((float)i/10).SetEase (Ease.OutBack);
			}
		}

		yield return null;
	}
   
#region facebook
	
	public void ConnectFacebook()
	{
		if (!FB.IsLoggedIn)
		{
            SocialManager.Instance.LoginFB();
        }
		else
		{
			Debug.Log("Disconnecting facebook ...");
            SocialManager.Instance.LogoutFB();
		}
	}

	void UpdateConnectButton()
	{
		var buttonProText = fbConnectButton.GetComponentInChildren<TextMeshProUGUI>();
		var buttonText = fbConnectButton.GetComponentInChildren<Text>();

		if(buttonProText == null && buttonText == null)
			return;

		if (FB.IsLoggedIn)
		{
			if(buttonProText != null)
				buttonProText.text = ScriptLocalization.disconnect;
			else
				buttonText.text = ScriptLocalization.disconnect;
		}
		else
		{
			if(buttonProText != null)
				buttonProText.text = ScriptLocalization.connexion;
			else
				buttonText.text = ScriptLocalization.connexion;
		}	
	}

	public void ShowSocial ()
	{
		SocialVisible = !SocialVisible;
		anim.SetBool (state_ShowSocial, SocialVisible);
	}

#endregion
	
/*************************************/
	public void LoadWorldMap()
	{
		var level = GameData.instance.LoadLevel(GameData.instance.gameSave, "1-1");

		if (!GameData.instance.gameSave.alreadyPlayed)
		{
			if (level == null || !level.finished)
				LoadingAsync.sceneString = "1-1";
			else
				LoadingAsync.sceneString = "Maximonde";
		}
		else
			LoadingAsync.sceneString = "Maximonde";
		
		LoadingAsync.activeScreen = 1;
		LoadingAsync.LaunchScreen = true;
	}

	public void Quit ()
	{
		Application.Quit ();
	}

	public void ConnectToMobile ()
	{
		
	}
	
	/*******************/
	/** Options Panel **/
	/*******************/
	public void ToggleOptions (bool isOn)
	{
		anim.SetBool (state_ShowOptions, isOn);
        
		SocialVisible = false;
		anim.SetBool (state_ShowSocial, SocialVisible);
	}
	public void ToggleMusic (bool isOn)
	{
		Debug.Log("Toggle Music");
		if (isOn)
			GameData.instance.MusicMixer.FindSnapshot("Default").TransitionTo(0);
		else
			GameData.instance.MusicMixer.FindSnapshot("Mute").TransitionTo(0);	
		
		GameData.instance.options.soundMusic = isOn;
		GameData.instance.SaveOptions();
	}
	public void ToggleSFX (bool isOn)
	{
		Debug.Log ("Toggle SFX");
		if (isOn)
			GameData.instance.SFXMixer.FindSnapshot("Default").TransitionTo(0);
		else
			GameData.instance.SFXMixer.FindSnapshot("Mute").TransitionTo(0);
		
		GameData.instance.options.soundFX = isOn;
		GameData.instance.SaveOptions();
	}

	void OnAuth()
	{
		UpdateConnectButton();
	}

	void OnLogOut()
	{
		UpdateConnectButton();
	}

	void OnDestroy()
	{
		SocialManager.OnFacebookConnect -= OnAuth;
		SocialManager.OnFacebookLogOut -= OnLogOut;
	}

    public void ShareOnFacebook()
    {
        StartCoroutine(OpenFacebook());
    }

    public void ShareOnTwitter()
    {
        StartCoroutine(OpenTwitter());
    }

	bool mIsAppLeft = false;
	void OnApplicationPause(bool inIsPause)
	{
		mIsAppLeft = inIsPause;
	}
    
    IEnumerator OpenFacebook()
    {
        var url = "fb://page/PAGE_ID";
        Application.OpenURL(url);
        yield return wait1;
		if (!mIsAppLeft)
		{
			url = "http://www.facebook.com/example.game.page";
			Application.OpenURL(url);
		}
		else
			mIsAppLeft = false;
    }

    IEnumerator OpenTwitter()
    {
        var url = "twitter:///user?screen_name=examplegamepage";
        Application.OpenURL(url);
        yield return wait1;
		if (!mIsAppLeft)
		{
		    url = "http://www.twitter.com/examplegamepage";
		    Application.OpenURL(url);
	    }
		else
			mIsAppLeft = false;
	}
    
	public void InviteFB()
	{
		SocialManager.Instance.InviteFriends();
	}

	public void FeedShare()
	{
		SocialManager.Instance.FeedShare();
	}

	public void ShowAchievements()
	{
		if (AchievementsAndLeaderboards.Instance)
		{
			AchievementsAndLeaderboards.Instance.ShowAchievements();
		}
	}


	public void FirstInteraction(string firstAction)
	{
		AnalyticsEvent.FirstInteraction(firstAction);
	}
}
