/*
 * Runs the panel that sells the first level of a world. WorldMapUI sets level and levelSave, then
 * activates it. OnEnable and PlayFab login both rebuild the panel: coming-soon text or an unlock
 * offer, helper-friend avatars, and the price of catalog item "world_N" in currency "CO". Buy
 * purchases through PlayFab when logged in, or spends local cogs otherwise. On success,
 * UnlockWorld marks the level bought, saves it and hands back to WorldMapUI.ShowLevelUI.
 */
using System;
using DG.Tweening;
using I2.Loc;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;

public class WorldMapUnlockWorld : MonoBehaviour
{
    public LevelSaveData levelSave;

    public Level level;

    public Text unlockWorldTitle;

    public Text unlockWorldNb;

    public Text priceTxt;

    /// <summary>
    /// Default shown until UpdateUnlockPanel finds the catalog item and overwrites it with the
    /// store price.
    /// </summary>
    public int price = 1200;

    /// <summary>
    /// Blocks repeated Buy calls. Online it is released one second after the PlayFab response;
    /// offline it is released at once.
    /// </summary>
    private bool isWaitingForResponse;

    public Sprite defaultAvatar;

    public Button buyButton;

    public Image[] helpersPics;

    public GameObject[] helpersContainers;

    public GameObject comingSoonPanel;

    public GameObject unlockPanel;

    public Image worldImg;

    public Sprite[] worldSprites;

    private void Awake()
    {
        SocialManager.OnFacebookConnect += CheckHelpers;
        SocialManager.OnFacebookFriendsPicUpdate += OnPicUpdate;
        PlayFabManager.OnPlayfabConnect += UpdateUnlockPanel;
    }

    private void OnDestroy()
    {
        SocialManager.OnFacebookConnect -= CheckHelpers;
        SocialManager.OnFacebookFriendsPicUpdate -= OnPicUpdate;
        PlayFabManager.OnPlayfabConnect -= UpdateUnlockPanel;
    }

    /// <summary>
    /// Helper slot i matches helperFriends[i], so helpersPics and helpersContainers must be at
    /// least as long as the helper list.
    /// </summary>
    private void OnPicUpdate(FacebookFriend f)
    {
        if (levelSave == null)
        {
            return;
        }

        for (int i = 0; i < levelSave.helperFriends.Count; i++)
        {
            if (f.facebookID == levelSave.helperFriends[i])
            {
                helpersPics[i].sprite = f.avatar;
                helpersContainers[i].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Logs in if needed; a successful login raises OnPlayfabConnect, which rebuilds the panel with
    /// the store data.
    /// </summary>
    private void Start()
    {
        if (!PlayFabClientAPI.IsClientLoggedIn())
        {
            PlayFabManager.instance.Login();
        }
    }

    /// <summary>
    /// Rebuilds on every activation because level and levelSave are replaced each time WorldMapUI
    /// opens this panel.
    /// </summary>
    private void OnEnable()
    {
        UpdateUnlockPanel();
    }

    private void UpdateUnlockPanel(LoginResult r = null)
    {
        // OnEnable can run before WorldMapUI has assigned a level; this is logged and the panel is
        // left as it was.
        if (level == null)
        {
            Debug.LogException(new Exception("UpdateUnlockPanel : Level null"));
            return;
        }

        comingSoonPanel.SetActive(level.comingSoon);
        unlockPanel.SetActive(!level.comingSoon);

        // worldSprites is indexed from 0 while world numbers start at 1, so world 3 uses
        // worldSprites[2]. A missing sprite keeps the current image.
        if (worldSprites.Length > level.worldNb - 1)
        {
            worldImg.sprite = worldSprites[level.worldNb - 1];
        }
        unlockWorldNb.text = "World " + level.worldNb;
        if (level.comingSoon)
        {
            unlockWorldTitle.text = ScriptLocalization.coming_soon;
            return;
        }
        priceTxt.text = price.ToString();
        unlockWorldTitle.text = ScriptLocalization.UnlockStage_message + " " + level.worldNb;  
        // Clears every slot first so helpers from a previously shown world do not remain.
        for (int i = 0; i < helpersContainers.Length; i++)
        {
            helpersPics[i].sprite = null;
            helpersContainers[i].SetActive(false);
        }       
        // The buy button stays disabled unless the store catalog holds this world's item.
        buyButton.interactable = false;       
        if (levelSave.helperFriends.Count > 0)
        {
            CheckHelpers();
        }
        foreach (CatalogItem item in PlayFabManager.instance.Store)
        {
            if (item.ItemId == "world_" + level.worldNb)
            {
                // Price comes from the item's "CO" virtual-currency price, the same currency Buy
                // charges.
                price = (int) item.VirtualCurrencyPrices["CO"];
                priceTxt.text = price.ToString();
                buyButton.interactable = true;
                break;
            }
        }
    }

    /// <summary>
    /// Shows each helper's avatar from the loaded Facebook friends. Helpers not among them get the
    /// default avatar, so every helper fills a slot.
    /// </summary>
    private void CheckHelpers()
    {       
        for (int i = 0; i < levelSave.helperFriends.Count; i++)
        {
            bool found = false;
            for (int j = 0; j < SocialManager.Instance.friends.Count; j++)
            {
                if (SocialManager.Instance.friends[j].facebookID == levelSave.helperFriends[i])
                {
                    helpersPics[i].sprite = SocialManager.Instance.friends[j].avatar;
                    helpersContainers[i].SetActive(true);
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                helpersPics[i].sprite = defaultAvatar;
                helpersContainers[i].SetActive(true);
            }
        }
    }

    public void Buy()
    {
        if (!isWaitingForResponse)
        {
            isWaitingForResponse = true;
            if (PlayFabClientAPI.IsClientLoggedIn())
            {
                var request = new PurchaseItemRequest
                {
                    ItemId = "world_" + level.worldNb,
                    Price = price,
                    VirtualCurrency = "CO"
                };
                // On success, unlocks, refreshes PlayFab info and saves. Waiting is released after
                // one second through Invoke by method name.
                PlayFabClientAPI.PurchaseItem(request, delegate
                {
                    UnlockWorld();
                    PlayFabManager.instance.UpdateInfo();
                    GameData.instance.SaveLevel(levelSave, levelSave.levelName, true);
                    Invoke("TurnOFWaiting", 1f);
                }, delegate(PlayFabError error)
                {
                    // Insufficient funds opens the not-enough-cogs panel; other errors only
                    // release the waiting flag.
                    if (error.Error == PlayFabErrorCode.InsufficientFunds)
                    {
                        WorldMapUI.Instance.notEnoughCogsPanel.SetActive(true);
                    }
                    Invoke("TurnOFWaiting", 1f);
                });
            }
            else
            {
                // Offline, the owned cogs plus pending cogs must be strictly greater than the
                // price. The cost is then deducted locally as a negative amount.
                if (GameData.instance.gameSave.cogs + GameData.instance.gameSave.cogsToAdd > price)
                {
                    GameData.instance.AddCurrency(Currency.Cogs, -price); 
                    UnlockWorld();                    
                    GameData.instance.SaveLevel(levelSave, levelSave.levelName, true);
                    PlayFabManager.instance.UpdateInfo();
                }
                else
                {
                    WorldMapUI.Instance.notEnoughCogsPanel.SetActive(true);
                }
                isWaitingForResponse = false;
            }
        }
    }

    private void TurnOFWaiting()
    {
        isWaitingForResponse = false;
    }

    /// <summary>
    /// Sets bought and saves before calling ShowLevelUI, so that method no longer picks the unlock
    /// offer for this level.
    /// </summary>
    private void UnlockWorld()
    {
        levelSave.bought = true;
        GameData.instance.SaveLevel(levelSave, levelSave.levelName, true);
        // The animator is optional; if present, its "CloseAddLives" trigger is fired.
        if (GetComponent<Animator>() != null)
        {
            GetComponent<Animator>().SetTrigger("CloseAddLives");
        }

        WorldMapUI.Instance.ShowLevelUI(levelSave, level);
        string tempTitle = ScriptLocalization.Congratulations;
        string tempDesc = ScriptLocalization.UnlockStage_Success + " " + level.worldNb.ToString();
        Popup.instance.PopItUp(tempTitle, tempDesc, Popup.instance.worldUnlockSprite, false, Popup.instance.successSound);
    }

    /// <summary>
    /// Sets up the shared friend list: current helpers are excluded from invites, and the request
    /// message carries the world number, for example "WorldUnlockRequest-3".
    /// </summary>
    public void AskForHelp()
    {
        WorldMapUI.Instance.friendsHelp.excludeFriends.Clear();
        WorldMapUI.Instance.friendsHelp.sData = levelSave;
        for (int i = 0; i < levelSave.helperFriends.Count; i++)
        {
            WorldMapUI.Instance.friendsHelp.excludeFriends.Add(levelSave.helperFriends[i]);
        }
        WorldMapUI.Instance.friendsHelp.gameObject.SetActive(true);
        WorldMapUI.Instance.friendsHelp.SetMsg("WorldUnlockRequest-" + level.worldNb);
    }
}
