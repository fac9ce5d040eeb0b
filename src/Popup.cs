/*
 * A scene-level singleton that shows and hides a modal popup by fading a background image and
 * scaling an inner window with DOTween. Start stores the background's configured color and zeroes
 * its alpha, and grabs the AudioSource, so the open methods depend on Start having run. The richer
 * PopItUp fills the texts, optionally as I2 localization terms, and sets the image and a sound.
 * ClosePopUp plays both tweens in reverse. The store helpers forward to the Boutique's cogs or
 * gems panel.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using DG.Tweening;

public class Popup : MonoBehaviour
{
    public static Popup instance;

    public GameObject notEnoughCogsPanel;
    public GameObject notEnoughGemsPanel;
    public GameObject noConnectionPanel;

    public GameObject popupWindow, bg, innerWindow;

    public Image img;

    public Text title, desc;

    public Button btn;
    public Text btnTxt;

    /// <summary>
    /// Its alpha is the target each open fades the background back up to.
    /// </summary>
    private Color initBgColor;

    public AudioClip successSound;
    public AudioClip errorSound;
    private AudioSource source;

    public Sprite lifeSprite, errorSprite, worldUnlockSprite, premiumSprite, disconnectSprite, mailSprite;

    void Awake()
    {
        // SetUp singleton
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            // A later Popup destroys its own object, so the first registered one stays.
            Destroy(gameObject);
            return;
        }
    }

    // Use this for initialization
    void Start ()
    {
        // Set up static instance
        instance = this;

        initBgColor = bg.GetComponent<Image>().color;
        bg.GetComponent<Image>().color = new Color(initBgColor.r, initBgColor.g, initBgColor.b, 0);

        source = GetComponent<AudioSource>();

    }

    void OnDestroy()
    {
        // Clear up static instance
        if (instance == this)
        {
            instance = null;
        }
    }

    public void PopItUp()
    {
        bg.GetComponent<Image>().color = new Color(initBgColor.r, initBgColor.g, initBgColor.b, 0);
        innerWindow.transform.localScale = Vector3.zero;
        // Killing the running scale tween stops a close still in progress, whose OnComplete would
        // otherwise hide the window just reopened.
        innerWindow.transform.DOKill();
        popupWindow.SetActive(true);
        bg.GetComponent<Image>().DOFade(initBgColor.a, 0.3f);
        // OutBack overshoots past 1 before settling, giving a short bounce.
        innerWindow.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
    }

    public void PopItUp(string titleText, string descriptionText, Sprite sprite, bool useLocalization = true, AudioClip c = null)
    {
        title.text = useLocalization ? LocalizationManager.GetTermTranslation(titleText) : titleText;
        desc.text = useLocalization ? LocalizationManager.GetTermTranslation(descriptionText) : descriptionText;

        // A null sprite disables the Image rather than showing an empty box.
        img.enabled = sprite == null ? false : true;
        img.sprite = sprite;
        bg.GetComponent<Image>().color = new Color(initBgColor.r, initBgColor.g, initBgColor.b, 0);
        innerWindow.transform.localScale = Vector3.zero;
        innerWindow.transform.DOKill();
        popupWindow.SetActive(true);
        bg.GetComponent<Image>().DOFade(initBgColor.a, 0.3f);
        innerWindow.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);

        if (c != null)
        {
            source.PlayOneShot(c);
        }
    }

    public void ClosePopUp()
    {
        bg.GetComponent<Image>().DOFade(0f, 0.3f);
        innerWindow.transform.DOScale(0f, 0.3f).SetEase(Ease.InBack).OnComplete(() =>
        {
            // The window is deactivated only after the shrink finishes, so the InBack animation
            // stays visible.
            popupWindow.SetActive(false);
        });
    }

    public void OpenStoreCogsPanel()
    {
        // With no Boutique in the scene, nothing happens.
        if (Boutique.instance)
        {
            Boutique.instance.OpenPanel(Boutique.instance.cogsPanel);
        }
    }

    public void OpenStoreGemsPanel()
    {
        if (Boutique.instance)
        {
            Boutique.instance.OpenPanel(Boutique.instance.gemsPanel);
        }
    }

}
