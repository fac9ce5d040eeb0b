/*
 * Runs the egg hunt from an ordered list of eggs. It saves the list indices of collected eggs as
 * JSON in PlayerPrefs, keeps the counter text up to date and, when the last egg is taken, shows a
 * reward panel that grants gems. Start sets the static instance that EasterEgg.AddEgg calls. On
 * the first Easter visit it wipes saved progress, then loads progress, hides eggs already taken
 * and animates the rest.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Ez.Pooly;
using UnityEngine.UI;
using UnityEngine.Analytics;
using UnityEngine.Advertisements;
using PlayFab;
using PlayFab.ClientModels;
using System;

public class EasterUI : MonoBehaviour
{

    public static EasterUI instance;

    [System.Serializable]
    public class IntList
    {
        /// <summary>
        /// The list is wrapped in a serializable class because JsonUtility needs an object at the
        /// root, not a bare list.
        /// </summary>
        public List<int> list = new List<int>();
    }

    public Text collectedEggsText;
    public Image collectedEggsImg;

    public Transform particlePrefab;
    public GameObject successEggChasePanel;
    public Text successGemText;
    public Text successGemTextWithAds;

    /// <summary>
    /// Progress is saved by position in this list, so changing the order of the eggs changes which
    /// eggs count as collected.
    /// </summary>
    public List<EasterEgg> eggs = new List<EasterEgg>();
    public IntList pickedUpEggs = new IntList();
    public GameObject startEggChasePanel;

    AudioSource sound;

    void Start()
    {
        // This runs before Load, so on a first visit Load finds no key and starts with an empty
        // list.
        if (!ThemeManager.Instance.easterHasInit) { ClearSave(); } // If this is the first time the player is opening Easter levels
        sound = GetComponent<AudioSource>();
        instance = this;
        pickedUpEggs.list.Clear();
        Load();
        if (successEggChasePanel != null) { successEggChasePanel.SetActive(false); }
        // The start panel shows only on the first visit, because the flag is read here and only
        // set true on the next line.
        if (startEggChasePanel != null) { startEggChasePanel.SetActive(!ThemeManager.Instance.easterHasInit); }
        ThemeManager.Instance.easterHasInit = true;
        UpdateEgg();

        for (int i = 0; i < eggs.Count; i++)
        {

            // Eggs collected in an earlier session are hidden and get no animation.
            if (pickedUpEggs.list.Contains(i)) { eggs[i].gameObject.SetActive(false); continue; }

            eggs[i].transform.Rotate(Vector3.forward * -5f, Space.Self);
            // The scale change is relative with a yoyo loop, so each egg swings between its own
            // scale and 0.1 smaller every half second.
            eggs[i].transform.DOScale(-.1f, .5f).SetRelative().SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InSine);
            eggs[i].transform.DOLocalRotate(Vector3.forward * 10f, 1f).SetRelative().SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
        }
    }


    public void AddEgg(EasterEgg egg)
    {

        if (egg == null || !eggs.Contains(egg)) { Debug.Log("egg not found"); return; }

        Debug.Log("egg collected !");

        int index = eggs.IndexOf(egg);
        // This guard stops duplicates, so the count can never go past eggs.Count. For example, the
        // third distinct egg out of three makes the check below true.
        if (!pickedUpEggs.list.Contains(index))
        {
            pickedUpEggs.list.Add(index);
        }

        Save();
        UpdateEgg();
        PunchEggText();

        egg.gameObject.SetActive(false);
        if (particlePrefab)
        {
            Pooly.Spawn(particlePrefab, egg.transform.position, Quaternion.identity);
        }

        if (pickedUpEggs.list.Count == eggs.Count)
        {
            CompleteEggChase();
        }

        if (sound) { sound.Play(); }
    }

    public void UpdateEgg()
    {
        // Shows the collected count, then the total, for example two of five eggs.
        collectedEggsText.text = Helpers.AddZeroToInt(pickedUpEggs.list.Count) + " / " + eggs.Count;
    }

    void PunchEggText()
    {
        collectedEggsText.transform.DOPunchScale(Vector3.one * .1f, 1, 10, 1);
    }

    public void CompleteEggChase()
    {
        successGemText.text = "+ " + eggs.Count;
        // Watching the ad adds 10 to the reward, so five eggs give +5, or +15 with the ad.
        successGemTextWithAds.text = "+ " + (eggs.Count + 10);
        if (successEggChasePanel) { successEggChasePanel.SetActive(true); }
        AnalyticsEvent.Custom("EasterEggHuntComplete");
    }

    public void GetGems(bool withAd = false)
    {
        successEggChasePanel.GetComponent<Animator>().Play("Exit_close");

        int gemsAmount = withAd ? (eggs.Count + 10) : (eggs.Count);

        if (PlayFabClientAPI.IsClientLoggedIn())
        {

            AddUserVirtualCurrencyRequest gemsRequest = new AddUserVirtualCurrencyRequest { Amount = gemsAmount, VirtualCurrency = "GE" };

            // If the server request fails, the gems are added locally instead. If it succeeds, the
            // player info is refreshed.
            PlayFabClientAPI.AddUserVirtualCurrency(gemsRequest, result => { PlayFabManager.instance.UpdateInfo(); }, error => { GameData.instance.AddCurrency(Currency.Gems, gemsAmount); });
        }
        else
        {
            GameData.instance.AddCurrency(Currency.Gems, gemsAmount);
        }
    }

    public void WatchAdsForGems()
    {
        // internet verif
        if (InternetReachabilityVerifier.Instance.status != InternetReachabilityVerifier.Status.NetVerified)
        {
            // Without a verified connection, the no-connection panel opens and no ad is tried.
            WorldMapUI.Instance.NoConnectionPanel.SetActive(true);
            return;
        }

        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = OnAdWatched };
            Advertisement.Show("rewardedVideo", options);
            AnalyticsEvent.AdStart(true, UnityEngine.Analytics.AdvertisingNetwork.UnityAds, "endLevelIncentive");
        }
        else
        {
            Debug.Log("Ad not ready !");
        }
    }

    void OnAdWatched(ShowResult result)
    {
        // Only a finished ad pays out. A skipped or failed ad grants nothing.
        if (result == ShowResult.Finished)
        {
            GetGems(true);
        }
    }

    public void ClearSave()
    {
        PlayerPrefs.DeleteKey("EasterEggs");
    }

    public void Load()
    {
        if (PlayerPrefs.HasKey("EasterEggs"))
        {
            // This replaces the whole IntList object with the one in the saved JSON.
            pickedUpEggs = JsonUtility.FromJson<IntList>(PlayerPrefs.GetString("EasterEggs"));
        }
        else
        {
            pickedUpEggs = new IntList();
        }
    }

    public void Save()
    {
        string json = JsonUtility.ToJson(pickedUpEggs);
        PlayerPrefs.SetString("EasterEggs", json);
    }

    public void MakeEggList()
    {
        eggs.Clear();
        // The list is rebuilt from every active EasterEgg found in the loaded scenes.
        EasterEgg[] _eggs = FindObjectsOfType<EasterEgg>();
        for (int i = 0; i < _eggs.Length; i++)
        {
            eggs.Add(_eggs[i]);
        }
    }
}
