/*
 * Respawns the player at the last checkpoint, putting a rewarded "shortvideo" ad before the
 * respawn for non-premium players when one can be shown. Whatever the ad outcome, and when no ad
 * is available, control ends in RespawnFromCheckPoint, which tells both the master game and the
 * GUI. It also listens to connectivity changes while alive and forwards LoginFb to SocialManager.
 */
using UnityEngine;
using I2.Loc;
using UnityEngine.Advertisements;

public class CheckPointByer : MonoBehaviour
{
    public GameObject NoCogsPanel;

    public GameObject onLinePanel;

    public GameObject onLinePanel_desactive;

    public GameObject offLinePanel;

    public Localize btnTextLocalize;

    public int checkpointPriceGems = 2;

    public int checkpointPriceCogs = 50;

    void Awake()
    {
        // The reachability singleton may not exist, so subscribing is skipped then; OnDestroy
        // removes the handler so the singleton stops calling into a destroyed component.
        if (InternetReachabilityVerifier.Instance != null)
			InternetReachabilityVerifier.Instance.statusChangedDelegate += OnConnexionChange;
        GameData.OnBecamePremium -= Init;
    }

    private void OnDestroy()
    {
        if (InternetReachabilityVerifier.Instance != null)
			InternetReachabilityVerifier.Instance.statusChangedDelegate -= OnConnexionChange;
    }

    void OnConnexionChange(InternetReachabilityVerifier.Status newStatus)
    {
    }

    void OnEnable()
    {
    }

    void Init()
    {
        if (GameData.instance.isPremium)
        {
            onLinePanel.SetActive(true);
            onLinePanel_desactive.SetActive(false);
            offLinePanel.SetActive(false);
        }
        else
        {
            onLinePanel.SetActive(true);
            onLinePanel_desactive.SetActive(false);
            offLinePanel.SetActive(false);
        }
    }

    public void BuyCheckPointWithAd()
    {
        if (GameData.instance.isPremium)
        {
            RespawnFromCheckPoint();
        }
        else
        {
            // When StatsManager disallows ads or none is ready, the player still respawns.
            if (StatsManager.instance.CanShowAd && Advertisement.IsReady("shortvideo"))
            {
                ShowOptions options = new ShowOptions()
                {
                    resultCallback = HandleShowResult
                };
                Advertisement.Show("shortvideo", options);
            }
            else
            {
                RespawnFromCheckPoint();
            }
        }
    }

    /// <summary>
    /// Runs for every ShowResult, skipped or failed included, so the respawn never depends on the
    /// ad being watched.
    /// </summary>
    private void HandleShowResult(ShowResult result)
    {
        if (StatsManager.instance != null)
        {
            StatsManager.instance.ResetAdTimer();
        }

        RespawnFromCheckPoint();
    }

    public void RespawnFromCheckPoint()
    {
        if (Manager.MasterGame)
            Manager.MasterGame.RespawnToLastCheckPoint();

        if (GuiManager.instance)
            GuiManager.instance.RespawnFromCheckPoint();
    }

    public void LoginFb()
    {
        SocialManager.Instance.LoginFB();
    }
}
