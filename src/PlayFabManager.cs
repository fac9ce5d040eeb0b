/*
 * Connects the game to PlayFab as a persistent singleton and keeps the local save and the remote
 * account state in step. Login signs in with the Android device ID, and LoginFacebook signs in
 * through Facebook. Most login outcomes raise OnPlayfabConnect, which OnConnect handles by
 * fetching combined player info, loading the two catalogs and making sure the player's message
 * group exists. It then either seeds the account from the local save through GeneratePlayFabData
 * or hands over to GameData.Sync. Results are shared through the public userInfo, Store,
 * ProgressiveRewards and messages fields, and listeners are told through the static On... actions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PlayFab;
using PlayFab.Json;
using PlayFab.ClientModels;
using Facebook.Unity;
using System.Collections;

/// <summary>
/// DisallowMultipleComponent stops two of these on one GameObject; duplicates on different objects
/// are handled in Awake.
/// </summary>
[DisallowMultipleComponent]
public class PlayFabManager : MonoBehaviour
{
    /// <summary>
    /// Sent as TitleId with the custom-ID and Facebook login requests.
    /// </summary>
    public string titleID = "YOUR_TITLE_ID";
    /// <summary>
    /// Singleton reference, set by the first instance that wakes.
    /// </summary>
    public static PlayFabManager instance;
    /// <summary>
    /// When true, OnConnect seeds PlayFab from the local save even for an existing account.
    /// </summary>
    public bool forceInsertValues = false;
    public string PlayFabId;
    public static Action<LoginResult> OnPlayfabConnect;
    public static Action OnUpdateStoreGoods;
    public static Action OnUpdateRewards;
    private string GoogleProjectId = "YOUR_GOOGLE_PROJECT_ID";
    /// <summary>
    /// Combined info from the last successful GetPlayerCombinedInfo; null until then. UpdateInfo
    /// and OnConnect patch it in place, and LoginFacebook reads its Facebook link.
    /// </summary>
    public GetPlayerCombinedInfoResultPayload userInfo;
    /// <summary>
    /// Makes OnUpdateRewards fire only on the first rewards catalog load, even though GetStores
    /// runs again after a crown grant.
    /// </summary>
    private bool rewardsInit = false;
    public static Action OnUpdateMessages;
    /// <summary>
    /// Entries of this player's message group, keyed by message key; replaced only when the player
    /// is already a member of the group.
    /// </summary>
    public Dictionary<string, SharedGroupDataRecord> messages = new Dictionary<string, SharedGroupDataRecord>();
    public List<CatalogItem> Store;
    public List<CatalogItem> ProgressiveRewards;
    public static Action OnUpdateInfo;
    /// <summary>
    /// Guards Login against overlapping requests; it is cleared in both login callbacks.
    /// </summary>
    private bool isConnecting = false;

    /// <summary>
    /// Inventory captured before OnConnect overwrites userInfo, so items already held can be
    /// re-sent by GeneratePlayFabData.
    /// </summary>
    private List<ItemInstance> tempProducts;

    public string _PushToken;

    /// <summary>
    /// The first instance survives scene loads. Later copies destroy themselves and return before
    /// subscribing, so OnConnect is attached to the static action only once.
    /// </summary>
    void Awake()
    {
        PlayFabSettings.TitleId = "YOUR_TITLE_ID";
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        OnPlayfabConnect += OnConnect;
    }

    void Start()
    {
    }

    void OnPlayFabError(PlayFabError error)
    {
    }

    /// <summary>
    /// Refreshes inventory and balances, writes them to both GameData's copy and userInfo, copies
    /// the CO and GE balances into the save, and saves locally. OnUpdateInfo is raised once per
    /// call whether the request succeeds, fails, or the client is not logged in, so listeners can
    /// rely on it to end a wait.
    /// </summary>
    public void UpdateInfo()
    {
        if (PlayFabClientAPI.IsClientLoggedIn())
        {
            GetUserInventoryRequest req = new GetUserInventoryRequest();
            PlayFabClientAPI.GetUserInventory(req, (resp) =>
           {
                GameData.instance.userInfo.UserInventory = resp.Inventory;
                GameData.instance.userInfo.UserVirtualCurrency = resp.VirtualCurrency;
                userInfo.UserInventory = resp.Inventory;
                userInfo.UserVirtualCurrency = resp.VirtualCurrency;
                GameData.instance.gameSave.cogs = resp.VirtualCurrency["CO"];
                GameData.instance.gameSave.gems = resp.VirtualCurrency["GE"];
                GameData.instance.SaveLocal();

               if (OnUpdateInfo != null) OnUpdateInfo();
           }, error => {
                GameData.instance.SaveLocal();
                if (OnUpdateInfo != null) OnUpdateInfo();
           });
        }
        else
        {
            if (OnUpdateInfo != null) OnUpdateInfo();
        }
    }

    /// <summary>
    /// Handler for OnPlayfabConnect; a null response comes from a failed device login or a Facebook
    /// link. Without a PlayFab session it falls back to GameData.Sync and stops.
    /// </summary>
    private void OnConnect(LoginResult response = null)
    {
        // The snapshot must be taken before GetPlayerCombinedInfo replaces userInfo.
        if (userInfo != null && userInfo.UserInventory != null)
        {
            tempProducts = userInfo.UserInventory;
        }
        if (!PlayFabClientAPI.IsClientLoggedIn())
        {
            if (GameData.instance)
                StartCoroutine(GameData.instance.Sync());
            return;
        }

        if (response != null)
        {
            GameData.instance.playerID = response.PlayFabId;
        }

        // Title data is skipped; everything else this class later reads from userInfo is
        // requested.
        var request = new GetPlayerCombinedInfoRequestParams()
        {
            GetCharacterInventories = true,
            GetCharacterList = true,
            GetPlayerStatistics = true,
            GetTitleData = false,
            GetUserAccountInfo = true,
            GetUserData = true,
            GetUserInventory = true,
            GetUserVirtualCurrency = true
        };

        var info = new GetPlayerCombinedInfoRequest()
        {
            InfoRequestParameters = request
        };

        PlayFabClientAPI.GetPlayerCombinedInfo(info, (r) =>
        {
            // userInfo is assigned first because the seeding, display-name and message steps below
            // all read it.
            userInfo = r.InfoResultPayload;
            GetStores();
            // && binds tighter than ||, so seeding runs for a newly created account, or whenever
            // forceInsertValues is set even with a null response; otherwise the game syncs.
            if (response != null && response.NewlyCreated || forceInsertValues)
            {
                StartCoroutine(GeneratePlayFabData());
            }
            else
            {
                if (GameData.instance)
                    StartCoroutine(GameData.instance.Sync());
            }

            // A Facebook-linked account with no title display name gets the Facebook full name.
            // The local copy is patched only after the server accepts the change.
            if (userInfo.AccountInfo.FacebookInfo != null)
            {
                if (userInfo.AccountInfo.TitleInfo.DisplayName == null || userInfo.AccountInfo.TitleInfo.DisplayName == string.Empty)
                {
                    var req = new UpdateUserTitleDisplayNameRequest
                    {
                        DisplayName = userInfo.AccountInfo.FacebookInfo.FullName
                    };

                    PlayFabClientAPI.UpdateUserTitleDisplayName(req, (res) =>
                    {
                        userInfo.AccountInfo.TitleInfo.DisplayName = userInfo.AccountInfo.FacebookInfo.FullName;
                    }, null);

                }

                SocialManager.Instance.UpdateFacebookFriends();
            }

            // Each player's inbox is the shared group Messages_<playerID>, which SendMails writes
            // into.
            var messageReq = new GetSharedGroupDataRequest()
            {
                GetMembers = true,
                SharedGroupId = "Messages_" + GameData.instance.playerID
            };

            PlayFabClientAPI.GetSharedGroupData(messageReq, (messResponse) =>
            {
                // If the player is not yet a member, the AddMyself cloud script is called with the
                // player id, and messages keeps its old contents until a later connect.
                if (!messResponse.Members.Contains(GameData.instance.playerID))
                {
                    var data = new Dictionary<string, string>()
                    {
                        {"id", GameData.instance.playerID}
                    };

                    var executeReq = new ExecuteCloudScriptRequest()
                    {
                        FunctionName = "AddMyself",
                        FunctionParameter = PlayFab.Json.JsonWrapper.SerializeObject(data)
                    };

                    PlayFabClientAPI.ExecuteCloudScript(executeReq, (addMeResponse) =>
                    {
                        if (OnUpdateMessages != null) OnUpdateMessages();
                    }, (error) =>
                    {
                    });

                }
                else
                {
                    messages = messResponse.Data;
                    if (OnUpdateMessages != null) OnUpdateMessages();
                }

            }, (messError) =>
            {
                // Only a missing group is handled, by creating it; other errors leave messages
                // unchanged and raise nothing.
                if (messError.Error == PlayFabErrorCode.InvalidSharedGroupId)
                {
                    var req = new CreateSharedGroupRequest()
                    {
                        SharedGroupId = "Messages_" + GameData.instance.playerID
                    };

                    PlayFabClientAPI.CreateSharedGroup(req, (success) =>
                    {
                        if (OnUpdateMessages != null) OnUpdateMessages();
                    }, (err) =>
                    {

                    });
                }
            });

        }, (error) =>
        {
            // A combined-info failure falls back to the local sync path.
            if (GameData.instance)
                StartCoroutine(GameData.instance.Sync());
        });
    }

    /// <summary>
    /// Reads Android's secure android_id through the Unity player activity's content resolver. It
    /// is used as the custom ID for device login and for linking after a Facebook login.
    /// </summary>
    public string CustomId()
    {
        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject  contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver");
        AndroidJavaClass secure = new AndroidJavaClass("android.provider.Settings$Secure");
        string deviceID = secure.CallStatic<string>("getString",contentResolver, "android_id");
        return deviceID;
    }

    /// <summary>
    /// Loads the Catalog1 store and the ProgressiveRewards catalog with two independent requests,
    /// so either callback may run first.
    /// </summary>
    void GetStores()
    {
        if (PlayFabClientAPI.IsClientLoggedIn())
        {
            GetCatalogItemsRequest request = new GetCatalogItemsRequest()
            {
                CatalogVersion = "Catalog1"
            };

            PlayFabClientAPI.GetCatalogItems(request, (Resp) =>
            {
                Store = Resp.Catalog;
                // Listeners are notified before the crown check, so a crown grant leads to a
                // second notification after the reload.
                if (OnUpdateStoreGoods != null) OnUpdateStoreGoods();

                // If any catalog id contains premium but none equals hat_crown, AddProducts is
                // asked to add hat_crown and the catalog is fetched again. Example: ids
                // premium_pack and hat_top give needsCrown true and hasCrown false, so the call is
                // made; once hat_crown is listed, no further call follows.
                bool needsCrown = false;
                bool hasCrown = false;
                for (int i = 0; i < Store.Count; i++)
                {
                    if (Store[i].ItemId.Contains("premium")) needsCrown = true;
                    if (Store[i].ItemId == "hat_crown") hasCrown = true;
                }
                if (needsCrown && !hasCrown)
                {
                    var addReq = new ExecuteCloudScriptRequest()
                    {
                        FunctionName = "AddProducts",
                        GeneratePlayStreamEvent = true,
                        RevisionSelection = CloudScriptRevisionOption.Latest,
                        FunctionParameter = PlayFab.Json.JsonWrapper.SerializeObject(new List<string>() { "hat_crown" })
                    };

                    PlayFabClientAPI.ExecuteCloudScript(addReq, (resp) =>
                    {
                        Debug.Log("Giving crown");
                        GetStores();
                    }, (error) =>
                    {

                    });
                }
            }, (error) =>
            {

            });

            request = new GetCatalogItemsRequest()
            {
                CatalogVersion = "ProgressiveRewards"
            };

            PlayFabClientAPI.GetCatalogItems(request, (Resp) =>
            {
                ProgressiveRewards = Resp.Catalog;

                if (OnUpdateRewards != null && !rewardsInit)
                {
                    OnUpdateRewards();
                   rewardsInit = true;
                }

            }, (error) =>
            {
            });
        }
    }

    /// <summary>
    /// Linear scan of the Store catalog fetched by GetStores, matching ItemId exactly; Store must
    /// already be loaded.
    /// </summary>
    public bool OwnsProduct(string identifier)
    {
        for (int i = 0; i < Store.Count; i++)
        {
            if (Store[i].ItemId == identifier)
            {
                return true;
            }
        }

        return false;
    }

    private bool storeInitialized = false;
    /// <summary>
    /// Seeds a new or forced account from the local save (level records, currency balances and
    /// owned products), then starts GameData.Sync. It runs to the end in one frame, so no step
    /// waits for an earlier request to finish.
    /// </summary>
    IEnumerator GeneratePlayFabData()
    {
        if (userInfo == null)
            yield return null;

        else if (userInfo.UserData == null || userInfo.UserData.Count == 0)
        {
            // Level data is uploaded only when the account has no user data, so existing remote
            // level records are never overwritten here.
            userInfo.UserData = new Dictionary<string, UserDataRecord>();
            Dictionary<string, string> data = new Dictionary<string, string>();
            for (int i = 0; i < GameData.instance.gameSave.levels.Count; i++)
            {
                LevelSaveData levelData = GameData.instance.gameSave.levels[i];
                // Each level is stored under Level_<levelName> as its JSON; a repeated levelName
                // makes data.Add throw.
                string key = "Level_" + GameData.instance.gameSave.levels[i].levelName;
                string val = PlayFab.Json.JsonWrapper.SerializeObject(levelData);
                data.Add(key, val);

                UserDataRecord record = new UserDataRecord()
                {
                    Value = val
                };

                // userInfo is filled as well, so later reads see the seeded values without a
                // refetch.
                if (!userInfo.UserData.ContainsKey(key))
                    userInfo.UserData.Add(key, record);

                if (i >= 0)
                {
                    // Writes are batched at ten keys per UpdateUserData call, and the remainder is
                    // sent at the last level. Example: 23 levels send batches of 10, 10 and 3.
                    if (data.Count == 10 || i == GameData.instance.gameSave.levels.Count - 1)
                    {
                        var request = new UpdateUserDataRequest()
                        {
                            Data = data
                        };

                        PlayFabClientAPI.UpdateUserData(request, (res) =>
                        {
                        }, (error) =>
                        {
                        });
                        data.Clear();
                    }
                }
            }
        }

        // Local currency is pushed only when the server balance is zero, so an account that
        // already has coins is not credited again; the save then takes the returned balance.
        if (GameData.instance.gameSave.cogs > 0 && userInfo.UserVirtualCurrency["CO"] == 0)
        {
            var req = new AddUserVirtualCurrencyRequest()
            {
                Amount = GameData.instance.gameSave.cogs,
                VirtualCurrency = "CO"
            };

            PlayFabClientAPI.AddUserVirtualCurrency(req, (response) =>
            {
                GameData.instance.gameSave.cogs = response.Balance;
            }, error =>
            {
            });
        }

        if (GameData.instance.gameSave.gems > 0 && userInfo.UserVirtualCurrency["GE"] == 0)
        {
            var req = new AddUserVirtualCurrencyRequest()
            {
                Amount = GameData.instance.gameSave.gems,
                VirtualCurrency = "GE"
            };
            PlayFabClientAPI.AddUserVirtualCurrency(req, (response) =>
            {
                GameData.instance.gameSave.gems = response.Balance;
            }, error =>
            {
            });
        }

        // Balances are refreshed through UpdateInfo after five seconds, giving the add requests
        // time to finish.
        if (GameData.instance.gameSave.cogs > 0 || GameData.instance.gameSave.gems > 0)
        {
            Invoke("UpdateInfo", 5);
        }

        // products holds a JSON object mapping product id to count. Ids containing char go to
        // chars, ids containing hat go to hats, and any id containing char, hat or premium goes
        // once into all.
        if (GameData.instance.gameSave.products != string.Empty)
        {
            Dictionary<string, int> purchases = PlayFab.Json.JsonWrapper.DeserializeObject<Dictionary<string, int>>(GameData.instance.gameSave.products);
            List<string> hats = new List<string>();
            List<string> chars = new List<string>();
            List<string> all = new List<string>();
            if (purchases.Count > 0)
            {
                foreach (KeyValuePair<string, int> pair in purchases)
                {
                    if (!all.Contains(pair.Key) && pair.Key.Contains("char"))
                        chars.Add(pair.Key);
                    if (!all.Contains(pair.Key) && pair.Key.Contains("hat"))
                        hats.Add(pair.Key);
                    if (!all.Contains(pair.Key))
                    {
                        if (pair.Key.Contains("char") || pair.Key.Contains("hat") || pair.Key.Contains("premium"))
                            all.Add(pair.Key);
                    }
                }
            }

            // Items held before this connect are appended to the list sent to AddProducts.
            if (tempProducts.Count > 0)
            {
                for (int i = 0; i < tempProducts.Count; i++)
                {
                    all.Add(tempProducts[i].ItemId);
                }
            }

            if (purchases.Count > 0 || tempProducts.Count > 0)
            {
                var addReq = new ExecuteCloudScriptRequest()
                {
                    FunctionName = "AddProducts",
                    GeneratePlayStreamEvent = true,
                    RevisionSelection = CloudScriptRevisionOption.Latest,
                    FunctionParameter = PlayFab.Json.JsonWrapper.SerializeObject(all)
                };

                // Characters are granted only after AddProducts succeeds. The character name drops
                // the first five characters of the id, so char_robot becomes robot.
                PlayFabClientAPI.ExecuteCloudScript(addReq, (resp) =>
                {
                    foreach(string item in chars)
                    {
                        if(item.Contains("char"))
                        {
                            GrantCharacterToUserRequest g = new GrantCharacterToUserRequest()
                            {
                                ItemId = item,
                                CharacterName = item.Substring(5)
                            };

                            PlayFabClientAPI.GrantCharacterToUser(g, (grantResult) =>
                            {

                            }, (grantError) =>
                            {
                                
                            });
                        }
                    }
                }, (error) =>
                {
                });
            }
        }

        // Sync starts once all requests have been issued, not once they complete.
        StartCoroutine(GameData.instance.Sync());

        yield return null;
    }

    /// <summary>
    /// Device login is skipped while one is already in flight. Without verified internet, or with
    /// an existing session, it goes straight to GameData.Sync. CreateAccount makes the first login
    /// on a device open a new account.
    /// </summary>
    public void Login()
    {
        if (isConnecting)
        {
            return;
        }

        if (InternetReachabilityVerifier.Instance.status != InternetReachabilityVerifier.Status.NetVerified)
        {
            StartCoroutine(GameData.instance.Sync());
            return;
        }

        if (PlayFabClientAPI.IsClientLoggedIn())
        {
            StartCoroutine(GameData.instance.Sync());
            return;
        }

        isConnecting = true;
        var request = new LoginWithCustomIDRequest()
        {
            TitleId = titleID,
            CreateAccount = true,
            CustomId = CustomId()
        };
        PlayFabClientAPI.LoginWithCustomID(request, (result) =>
        {
            PlayFabId = result.PlayFabId;
            if (OnPlayfabConnect != null) OnPlayfabConnect(result);
            isConnecting = false;

        }, (error) => {
            // A failure still raises OnPlayfabConnect with null, which sends OnConnect down its
            // offline path, and then Login is retried every three seconds until it succeeds.
            if (OnPlayfabConnect != null) OnPlayfabConnect(null);
            isConnecting = false;
            Invoke("Login", 3);
        });
    }


    /// <summary>
    /// Acts only when the Facebook SDK reports a login; fbResult is not read.
    /// </summary>
    public void LoginFacebook(ILoginResult fbResult = null)
    {
        if (FB.IsLoggedIn)
        {
            if (PlayFabClientAPI.IsClientLoggedIn())
            {
                // A session exists but has no Facebook link, so it logs in with Facebook. On
                // success this device ID is force-linked to the resulting account and connect
                // listeners fire; on failure Facebook is linked to the current account instead.
                if (userInfo.AccountInfo.FacebookInfo == null || string.IsNullOrEmpty(userInfo.AccountInfo.FacebookInfo.FacebookId))
                {
                    var req = new LoginWithFacebookRequest
                    {
                        TitleId = titleID,
                        AccessToken = AccessToken.CurrentAccessToken.TokenString
                    };
                    PlayFabClientAPI.LoginWithFacebook(req, (resp) =>
                    {

                        var linkR = new LinkCustomIDRequest()
                        {
                            CustomId = CustomId(),
                            ForceLink = true
                        };

                        PlayFabClientAPI.LinkCustomID(linkR, (linkCustomResp) =>
                        {

                        }, (linkCustomErr) =>
                        {
                            Debug.Log("error custom link : " + linkCustomErr.GenerateErrorReport());
                        });

                        if (OnPlayfabConnect != null) OnPlayfabConnect(resp);

                        if (SocialManager.OnFacebookConnect != null) SocialManager.OnFacebookConnect();
                    }, (err) =>
                    {
                        Debug.Log("Error connecting to FB : " + err.GenerateErrorReport());

                        // With ForceLink false, a Facebook ID already tied to another account is
                        // left where it is; the error is logged and OnFacebookConnect still fires.
                        var linkReq = new LinkFacebookAccountRequest()
                        {
                            AccessToken = AccessToken.CurrentAccessToken.TokenString,
                            ForceLink = false
                        };

                        PlayFabClientAPI.LinkFacebookAccount(linkReq, (linkResponse) =>
                        {
                            // Passing null makes OnConnect reload data for the current session
                            // without overwriting playerID.
                            if (OnPlayfabConnect != null) OnPlayfabConnect(null);
                            if (SocialManager.OnFacebookConnect != null) SocialManager.OnFacebookConnect();
                            Debug.Log("Linked FB account");

                        }, (linkError) =>
                        {
                            Debug.Log("error fb link : " + linkError.GenerateErrorReport());
                            if (SocialManager.OnFacebookConnect != null) SocialManager.OnFacebookConnect();
                        });
                    });
                }
                else
                {
                    Debug.Log("3");
                    // When Facebook is already linked, it logs in with Facebook again and only
                    // notifies social listeners.
                    var req = new LoginWithFacebookRequest
                    {
                        TitleId = titleID,
                        AccessToken = AccessToken.CurrentAccessToken.TokenString
                    };
                    PlayFabClientAPI.LoginWithFacebook(req, (resp) =>
                    {
                        if (SocialManager.OnFacebookConnect != null) SocialManager.OnFacebookConnect();
                    }, (error) =>
                    {
                    });
                }
            }
            else
            {
                Debug.Log("2");
                // With no session yet, it logs in with Facebook and then force-links this device
                // ID, so a later device Login reaches the same account.
                var req = new LoginWithFacebookRequest
                {
                    TitleId = titleID,
                    AccessToken = AccessToken.CurrentAccessToken.TokenString
                };
                PlayFabClientAPI.LoginWithFacebook(req, (resp) =>
                {

                    var linkR = new LinkCustomIDRequest()
                    {
                        CustomId = CustomId(),
                        ForceLink = true
                    };

                    PlayFabClientAPI.LinkCustomID(linkR, (linkCustomResp) =>
                    {

                    }, (linkCustomErr) =>
                    {
                        Debug.Log("custom link error ! " + linkCustomErr.GenerateErrorReport());
                    });
                    if (OnPlayfabConnect != null) OnPlayfabConnect(resp);
                    if (SocialManager.OnFacebookConnect != null) SocialManager.OnFacebookConnect();
                }, (err) =>
                {
                    if (SocialManager.OnFacebookConnect != null) SocialManager.OnFacebookConnect();
                    Debug.Log("error ! " + err.GenerateErrorReport());
                });
            }
        }

    }

    /// <summary>
    /// Sends one message per recipient by writing into that recipient's Messages_&lt;id&gt; shared
    /// group. The key is the message text plus the sender id, so sending the same text to someone
    /// again replaces the earlier entry instead of adding one. All requests start in the same
    /// frame; the single yield only ends the coroutine.
    /// </summary>
    public IEnumerator SendMails(List<string> ids, string msgToSend)
    {
        for (int i = 0; i < ids.Count; i++)
        {
            MessageContent messageToSend = new MessageContent();
            messageToSend.fromId = GameData.instance.playerID;
            messageToSend.toId = ids[i];
            messageToSend.msg = msgToSend;
            messageToSend.key = msgToSend + "-" + GameData.instance.playerID;
            // The display name prefers the Facebook full name, then the username; otherwise it is
            // left unset.
            if (GameData.instance.userInfo.AccountInfo.FacebookInfo != null)
            {
                messageToSend.displayName = GameData.instance.userInfo.AccountInfo.FacebookInfo.FullName;
            }
            else if (GameData.instance.userInfo.AccountInfo.Username != string.Empty)
            {
                messageToSend.displayName = GameData.instance.userInfo.AccountInfo.Username;
            }

            var req = new UpdateSharedGroupDataRequest()
            {
                SharedGroupId = "Messages_" + ids[i],
                Data = new Dictionary<string, string>()
                {
                    {
                        messageToSend.key, JsonWrapper.SerializeObject(messageToSend)
                    }
                }
            };

            PlayFabClientAPI.UpdateSharedGroupData(req, (success) =>
            {
                Debug.Log("Message Sent");

            }, (error) =>
            {
                Debug.Log("Error sending msg : " + error.GenerateErrorReport());
            });
        }

        yield return null;
    }

}
