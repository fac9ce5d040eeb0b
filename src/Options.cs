/*
 * Drives the options panel from GameData.instance.options. Each public handler changes one option
 * and then calls SetOptions, which pushes every option to the audio mixers and panel widgets,
 * saves the options and raises OnOptionChange, so the panel and its listeners match the saved
 * state. Start waits one frame before subscribing to sync completion and applying the options for
 * the first time.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using I2.Loc;
using System;

public class Options : MonoBehaviour
{

	//	Identifiant
	public Text idText;
    
	[Header("Sound / SFX")]
	/**	Son	**/
	public Image musicIcon;
	public Image musicOff;
	
	/**	Effets Sonores	**/
	public Image sfxIcon;
	public Image sfxOff;

	[Header("Quality")]
	/**	Qualité	**/
	public Image quality0;
	public Image quality1;
	public Image quality2;
	public Sprite QualityOff;
	public Sprite QualityOn;
	
	public Button QualityAdd;
	public Button QualityLower;
	
	[Header("Flag")]
	/**	Langue	**/
	public Image flag;

	/**	bool	**/
	/**
		if (true)
	 Inverse l'axe du haut et du bas ( y )
		
	*/
	[Header("Gamepad")]
	public GameObject activeInvertAxisY;
	public GameObject invertAxisIcon;
	
	public Button analogJoy;

	public Button digitalJoy;

	public Button bluetoothJoy;

	public static Action OnOptionChange;
	
	IEnumerator Start ()
	{
		yield return null;
		
		GameData.OnFinishSyncing += UpdateId;
		
		SetOptions();
		

	}

	void OnDestroy()
	{
		GameData.OnFinishSyncing -= UpdateId;
	}

	/// <summary>
	/// Shows "id : " followed by the player ID, or clears the text when the ID is empty; it also
	/// runs after every GameData sync.
	/// </summary>
	void UpdateId()
    	{
    		if (idText != null)
    			idText.text = GameData.instance.playerID != string.Empty? "id : " + GameData.instance.playerID : string.Empty;
    	}
    
    /// <summary>
    /// The button for the currently selected touch joystick is locked: with touch controls on and
    /// analog chosen, only analog is disabled. The bluetooth button is clickable only while touch
    /// controls are shown.
    /// </summary>
    public void UpdateJoy()
	{
		if (analogJoy)
			analogJoy.interactable = !GameData.instance.options.displayTouchControls ||
			                         GameData.instance.options.joyType != JoyType.analog;
		
		if (digitalJoy)
			digitalJoy.interactable = !GameData.instance.options.displayTouchControls ||
			                         GameData.instance.options.joyType != JoyType.digital;
		
		if (bluetoothJoy)
			bluetoothJoy.interactable = GameData.instance.options.displayTouchControls;
	}

	private void SetOptions ()
	{
		
		
		if (GameData.instance != null && GameData.instance.options != null)
		{
			bool music = GameData.instance.options.soundMusic;
			bool sfx  = GameData.instance.options.soundFX;
			
			// 0 dB is normal volume and -80 dB is the bottom of the mixer's range, which silences
			// the group.
			if (music)
				GameData.instance.MusicMixer.SetFloat("musicVol", 0f);
			else
				GameData.instance.MusicMixer.SetFloat("musicVol", -80f);	
			
			if (musicOff)
				musicOff.enabled = !music;
			
			if (sfx)
				GameData.instance.SFXMixer.SetFloat("sfxVol", 0f);
			else
				GameData.instance.SFXMixer.SetFloat("sfxVol", -80f);
			
			if (sfxOff)
				sfxOff.enabled = !sfx;
            
			// Quality pips fill up to the level: pip 0 is always on, so level 1 gives on, on, off.
			if (QualityOn && QualityOff)
			{
				if (quality0)
					quality0.sprite = QualityOn;
				
				if (quality1)
					quality1.sprite = (GameData.instance.options.qualityLevel < 1) ? QualityOff : QualityOn;
				
				if (quality2)
					quality2.sprite = (GameData.instance.options.qualityLevel < 2) ? QualityOff : QualityOn;
			}
			
			if (GameData.instance.options != null && activeInvertAxisY != null)
			{
                
				activeInvertAxisY.SetActive(GameData.instance.options.invertYAxis);
			}
			
			UpdateJoy();
			
			UpdateId();

			GameData.instance.SaveOptions();

			if (OnOptionChange != null)
				OnOptionChange();
		}
	}

	public void SetJoy (int joyType)
	{
		// Every value except 2 shows touch controls; 0 and 1 also choose analog or digital, while
		// 2 hides them and keeps the stored joyType.
		GameData.instance.options.displayTouchControls = joyType != 2;
		if (joyType == 0)
			GameData.instance.options.joyType = JoyType.analog;

		if (joyType == 1)
			GameData.instance.options.joyType = JoyType.digital;

		SetOptions ();
	}
	
	public void ToggleMusic ()
	{
		if (GameData.instance.options != null)
		{
			GameData.instance.options.soundMusic = !GameData.instance.options.soundMusic;
			SetOptions ();
			if (musicIcon)
				musicIcon.GetComponent<DOTweenAnimation> ().DORestart ();
		}
	}

	public void ToggleSFX ()
	{
		if (GameData.instance.options != null)
		{
			GameData.instance.options.soundFX = !GameData.instance.options.soundFX;
			SetOptions ();
			if (sfxIcon)
				sfxIcon.GetComponent<DOTweenAnimation> ().DORestart ();
		}
	}
	
	public void SwitchLanguage ()
	{
		// Steps to the next language and wraps around: with three languages, index 2 becomes 3 and
		// Repeat turns it into 0. A current language that is not in the list gives -1 + 1 = 0.
		var index = (int) Mathf.Repeat (LocalizationManager.GetAllLanguages ().IndexOf (LocalizationManager.CurrentLanguage) + 1, LocalizationManager.GetAllLanguages ().Count);
		var language = LocalizationManager.GetAllLanguages () [index];

		if (LocalizationManager.HasLanguage(language, true))
		{
			LocalizationManager.CurrentLanguage = language;
			if (flag)
				flag.GetComponent<DOTweenAnimation> ().DORestart ();
		}
	}

	/// <summary>
	/// Moves the level one step, clamped to 0 to 2; at a limit the value stays the same, but the
	/// options are still saved and the button animation still plays.
	/// </summary>
	public void ChangeQuality (bool Add)
	{
		var quality = GameData.instance.options.qualityLevel;
		
		if (Add)
		{
			quality++;
			if (quality > 2)
			{
				quality = 2;
			}
		}
		else
		{
			quality--;
			if (quality < 0)
			{
				quality = 0;
			}
		}
		
		GameData.instance.options.qualityLevel = quality;
		SetOptions ();
		if (Add)
			QualityAdd.GetComponent<DOTweenAnimation> ().DORestart ();
		else
			QualityLower.GetComponent<DOTweenAnimation> ().DORestart ();
	}

	public void ToggleInvertY ()
	{
		if (GameData.instance.options != null)
		{
			GameData.instance.options.invertYAxis = !GameData.instance.options.invertYAxis;
			SetOptions ();

			if (invertAxisIcon)
				invertAxisIcon.GetComponent<DOTweenAnimation> ().DORestart ();
		}
	}
}
