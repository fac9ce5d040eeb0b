/*
 * Keeps the game's single persistent store of progress, options and currency, and reconciles it
 * with the PlayFab cloud profile. At startup the options and the local save are read from the
 * persistent data folder; if no save exists, a fresh per-level list is built from the world data
 * in gameInfo. During play, level results go through SaveLevel and currency changes through
 * AddCurrency; both accumulate in pending fields on gameSave. The Sync coroutine later merges
 * local and cloud level records, pushes the pending keys, currency deltas and products, and then
 * makes userInfo the same object as PlayFabManager's profile. BestOfTwoLevels is the merge rule
 * used whenever two copies of one level meet.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic; //for List
using System.Xml; //For XML usage
using System.Xml.Serialization; //For XML usage
using UnityEngine.SceneManagement;

using UnityEngine.Audio;

using System;

using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using System.Linq;


[DisallowMultipleComponent]
public class GameData : MonoBehaviour
{
    /// <summary>
    /// Singleton reference assigned in Awake; the property getters below and several callbacks read
    /// it as well as the instance fields.
    /// </summary>
    public static GameData instance;
    public Level currentLevel;

    /// <summary>
    /// Full paths under Application.persistentDataPath, built in Awake before any load or save
    /// runs.
    /// </summary>
    string gameSavePath;
    string userInfoPath;

	/// <summary>
	/// Working copy for the level being played; SetCurrentLevel fills only its three big-piece
	/// flags from the stored level data.
	/// </summary>
	public LevelSaveData tempLevel;
    public LevelSaveData currentLevelData;
    public LevelSaveData newLev;


    /// <summary>
    /// When set, isPremium reports false regardless of the save or the inventory.
    /// </summary>
    [HideInInspector]
    public bool forceNoPremium;

    public GetPlayerCombinedInfoResultPayload userInfo;
    public GameStats gameStats;

    public SaveData gameSave;
    public GameOptions options;

    /// <summary>
    /// Raised at the end of every Sync run, whether the online or the offline branch was taken.
    /// </summary>
    public static Action OnFinishSyncing;
    public static Action OnBecamePremium;

    /// <summary>
    /// Scene name from which Generate starts marking levels as coming soon; that level and every
    /// later one in the XML order are flagged.
    /// </summary>
    public string firstComingSoon = "4-1";

    public GameLevelData gameInfo = new GameLevelData();

    /// <summary>
    /// Compared against each merged level's name in BestOfTwoLevels to set its firstTimeUnlock
    /// flag.
    /// </summary>
    public string NodeToUnlock;
    public string lastLevel;
    public string lastPlayedLevel;

    public bool isSynced;
    /// <summary>
    /// Guards Sync against running twice at once; set when the online branch starts and cleared at
    /// the end of the coroutine.
    /// </summary>
    bool isSyncing;

    public string playerID;

    public AudioMixer MusicMixer;
    public AudioMixer SFXMixer;

    /// <summary>
    /// Premium comes from three sources, checked in order: the forceNoPremium override, the
    /// persisted GamePremium flag, then a scan of the cached inventory for the premium item id. The
    /// inventory scan only runs when both userInfo and its UserInventory list are present.
    /// </summary>
    public bool isPremium
    {
        get
        {

            bool p = false;
            if (forceNoPremium)
                p = false;

            else if (gameSave.GamePremium) 
                p = true;
            else if (GameData.instance.userInfo != null && GameData.instance.userInfo.UserInventory != null)
            {
                for(int i=0 ; i<instance.userInfo.UserInventory.Count ; i++)
                {
                    if(instance.userInfo.UserInventory[i].ItemId == "maxim_premium")
                    {
                        p = true;
                        break;
                    }
                }
            }

            return p;
        }
    }

    /// <summary>
    /// Same pattern as isPremium without an override: the persisted AllLevels flag wins, otherwise
    /// the cached inventory is searched for the all_levels item id; a missing userInfo or inventory
    /// gives false.
    /// </summary>
    public bool AllLevelsUnlocked
    {
        get
        {
            if (gameSave.AllLevels) return true;

            bool r = false;

            if (GameData.instance.userInfo != null && GameData.instance.userInfo.UserInventory != null)
            {
                for (int i = 0; i < instance.userInfo.UserInventory.Count; i++)
                {
                    if (instance.userInfo.UserInventory[i].ItemId == "all_levels")
                    {
                        r = true;
                        break;
                    }
                }
            }

            return r;
        }
    }

    /// <summary>
    /// Every branch yields 1f, whatever qualityLevel holds, and a null options object also gives
    /// 1f.
    /// </summary>
    public float GetTimeScale
    {
        get
        {
            if (options != null)
            {
                if (options.qualityLevel == 2)
                    return 1f;

                if (options.qualityLevel == 1)
                    return 1f;

                if (options.qualityLevel == 0)
                    return 1f;
            }

            return 1f;
        }
    }

    /// <summary>
    /// Subscribed to PlayFabManager.OnUpdateInfo in Awake. It copies inventory ownership into the
    /// persisted save so the flags still hold when offline, saves locally, and raises
    /// OnBecamePremium when the premium item is found. The loop stops at the first matching item of
    /// either kind.
    /// </summary>
    void OnUpdateInfo()
    {
        for (int i = 0; i < userInfo.UserInventory.Count; i++)
        {
            if (userInfo.UserInventory[i].ItemId == "maxim_premium")
            {
                //Premium !!!
                gameSave.GamePremium = true;
                SaveLocal();

                if (OnBecamePremium != null) OnBecamePremium();

                break;
            }
            else if (userInfo.UserInventory[i].ItemId == "all_levels")
            {
                gameSave.AllLevels = true;
                SaveLocal();
                break;
            }

        }
    }
    

    /// <summary>
    /// Enforces a single surviving GameData across scene loads: a second copy destroys its own
    /// GameObject and returns before any loading or event subscription happens, so handlers are
    /// never registered twice.
    /// </summary>
    void Awake()
    {
        //Check if instance already exists
        if (instance == null)     //if not, set instance to this
            instance = this;     //If instance already exists and it's not this:
        else if (instance != this)
        {
            Destroy(gameObject); //Then destroy this. This enforces our singleton pattern, meaning there can only ever be one instance of a GameManager.     
            return;
        }

        DontDestroyOnLoad(gameObject);   //Sets this to not be destroyed when reloading scene

        // The paths must be set before LoadOptions and LoadLocal, which read and write these
        // files.
        gameSavePath = Application.persistentDataPath + "/GameSave.dat";
        userInfoPath = Application.persistentDataPath + "/userInfo.dat";
 

        isSynced = false;

        LoadOptions();
        // LoadLocal may call CreateSaveFile, which reads gameInfo.worlds, so the world data has to
        // be populated before Awake runs.
        LoadLocal();

        //deactivate first session
        if (gameSave.alreadyPlayed && gameSave.firstSession)
        {
            gameSave.firstSession = false;
            SaveLocal();
        }

        //Reset music & sfx volumes
        MusicMixer.FindSnapshot("Default").TransitionTo(.0f);
        // Switching both mixers to their Default snapshot with a zero transition time applies it
        // instantly.
        SFXMixer.FindSnapshot("Default").TransitionTo(.0f);


        PlayFabManager.OnUpdateInfo += OnUpdateInfo;


        //Pre generated numbers
        numbersTxt = new string[300];

        // Zero-pads indices below ten to two digits and leaves larger ones as is: 7 becomes "07",
        // 42 stays "42", 150 becomes "150". Callers can then index numbersTxt instead of
        // formatting numbers each time.
        for (int i = 0; i < numbersTxt.Length; i++)
        {
            numbersTxt[i] = i >= 10 ? i.ToString() : "0" + i;
        }

    }

    /// <summary>
    /// Runs after every Awake, so InternetReachabilityVerifier.Instance and the loaded save are
    /// available here.
    /// </summary>
    void Start()
    {
        InternetReachabilityVerifier.Instance.statusChangedDelegate += netStatusChanged;

        SetLastLevel();

        // Caps rendering at 30 frames per second.
        Application.targetFrameRate = 30;
    }

 

    /// <summary>
    /// Reconciles local progress with the cloud profile held by PlayFabManager. Online and logged
    /// in, it merges both directions, settles currency and product queues, flushes pending keys and
    /// waits for every reply. Otherwise it merges the local levels into userInfo only. In both
    /// cases userInfo ends up as the same object as PlayFabManager.instance.userInfo, and
    /// OnFinishSyncing plus PlayFabManager.UpdateInfo follow.
    /// </summary>
    public IEnumerator Sync()
    {
        if (isSyncing) yield break;

        #region Playfab retrieval

        // Both profiles get empty collections so the ContainsKey, Add and Count calls below never
        // hit a null field.
        if (PlayFabManager.instance.userInfo == null)
            PlayFabManager.instance.userInfo = new GetPlayerCombinedInfoResultPayload()
            {
                AccountInfo = new UserAccountInfo(),
                CharacterInventories = new List<CharacterInventory>(),
                CharacterList = new List<CharacterResult>(),
                PlayerStatistics = new List<StatisticValue>(),
                TitleData = new Dictionary<string, string>(),
                UserData = new Dictionary<string, UserDataRecord>(),
                UserDataVersion = 0,
                UserInventory = new List<ItemInstance>(),
                UserReadOnlyData = new Dictionary<string, UserDataRecord>(),
                UserReadOnlyDataVersion = 0,
                UserVirtualCurrency = new Dictionary<string, int>(),
                UserVirtualCurrencyRechargeTimes = new Dictionary<string, VirtualCurrencyRechargeTime>()
        };

        if (userInfo == null)
            userInfo = new GetPlayerCombinedInfoResultPayload()
            {
                AccountInfo = new UserAccountInfo(),
                CharacterInventories = new List<CharacterInventory>(),
                CharacterList = new List<CharacterResult>(),
                PlayerStatistics = new List<StatisticValue>(),
                TitleData = new Dictionary<string, string>(),
                UserData = new Dictionary<string, UserDataRecord>(),
                UserDataVersion = 0,
                UserInventory = new List<ItemInstance>(),
                UserReadOnlyData = new Dictionary<string, UserDataRecord>(),
                UserReadOnlyDataVersion = 0,
                UserVirtualCurrency = new Dictionary<string, int>(),
                UserVirtualCurrencyRechargeTimes = new Dictionary<string, VirtualCurrencyRechargeTime>()
            };


        if (PlayFabManager.instance.userInfo.UserData == null)
        {
            PlayFabManager.instance.userInfo.UserData = new Dictionary<string, UserDataRecord>();
        }

        // All four conditions are required for the cloud path: a profile, verified connectivity,
        // no sync in progress and an active PlayFab login.
        if (PlayFabManager.instance.userInfo != null &&
                InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified &&
                !isSyncing && PlayFabClientAPI.IsClientLoggedIn())
        {

            isSyncing = true;

            // The queue is emptied first; BestOfTwoLevels re-adds every level key whose two copies
            // differ, so only real differences get pushed later.
            gameSave.dataToUpdate.Clear();

            if (userInfo.UserData == null)
                userInfo.UserData = new Dictionary<string, UserDataRecord>();


            // Cloud User Local Sync
            // Pour chaque donnée utilisateur local, on vérif contre les données sur le cloud
            if (PlayFabManager.instance.userInfo.UserData != null && PlayFabManager.instance.userInfo.UserData.Count > 0)
            {
                // Cloud to local pass over every cloud key. Level keys that also exist locally are
                // replaced by their merged record; for the hat and character keys, a non-empty
                // local value that differs from the cloud value overwrites the cloud record in
                // place.
                foreach (KeyValuePair<string, UserDataRecord> kvp in PlayFabManager.instance.userInfo.UserData)
                {

                    // The key test is a substring match on "Level", so any cloud key containing it
                    // is treated as a level record when the same key exists locally.
                    if (kvp.Key.Contains(levString) && userInfo.UserData.Count > 0 && userInfo.UserData.ContainsKey(kvp.Key))
                    {
                        LevelSaveData cloudData = JsonWrapper.DeserializeObject<LevelSaveData>(kvp.Value.Value);
                        LevelSaveData cloudLevel = JsonWrapper.DeserializeObject<LevelSaveData>(userInfo.UserData[kvp.Key].Value);

                        PlayFabManager.instance.userInfo.UserData[kvp.Key].Value = JsonWrapper.SerializeObject(BestOfTwoLevels(cloudData, cloudLevel));
                    }

                    if (kvp.Key == hatString && userInfo.UserData.ContainsKey(hatString) && !string.IsNullOrEmpty(userInfo.UserData[hatString].Value) 
                        && userInfo.UserData[hatString].Value != kvp.Value.Value)
                        kvp.Value.Value = userInfo.UserData[hatString].Value;

                    // When the local character is absent, empty or equal, and the cloud value is
                    // null or empty, the cloud record falls back to maximString.
                    if (kvp.Key == characterString)
                    {

                        if (userInfo.UserData.ContainsKey(characterString) && userInfo.UserData[characterString].Value != string.Empty 
                            && userInfo.UserData[characterString].Value != kvp.Value.Value)
                            kvp.Value.Value = userInfo.UserData[characterString].Value;

                        else if (string.IsNullOrEmpty(kvp.Value.Value))
                            kvp.Value.Value = maximString;
                    }
                    
                }
            }

            // Spreads the sync work over several frames so a long merge does not stall a single
            // frame.
            yield return new WaitForEndOfFrame();

            // Local Cloud User Sync
            // Pour chaque data cloud, on vérif contre le local (le cloud replace les données locales)
            for (int i = 0; i < gameSave.levels.Count; i++)
            {
                if (!userInfo.UserData.ContainsKey(levString + "_" + gameSave.levels[i].levelName))
                {
                    userInfo.UserData.Add(levString + "_" + gameSave.levels[i].levelName, new UserDataRecord() { Value = JsonWrapper.SerializeObject(gameSave.levels[i]) });
                }
                else
                {
                    LevelSaveData cloudLevel = BestOfTwoLevels(gameSave.levels[i],
                                                                JsonWrapper.DeserializeObject<LevelSaveData>(
                                                                    userInfo.UserData[levString + "_" + gameSave.levels[i].levelName].Value));


                    userInfo.UserData[levString + "_" + gameSave.levels[i].levelName].Value = JsonWrapper.SerializeObject(cloudLevel);

                }
            }

            // Keys present locally but missing from the cloud profile are copied over by reference
            // and queued for upload, without duplicates.
            foreach (KeyValuePair<string, UserDataRecord> kvp in userInfo.UserData)
            {
                if (!PlayFabManager.instance.userInfo.UserData.ContainsKey(kvp.Key))
                {
                    PlayFabManager.instance.userInfo.UserData.Add(kvp.Key, kvp.Value);

                    if (!gameSave.dataToUpdate.Contains(kvp.Key))
                        gameSave.dataToUpdate.Add(kvp.Key);
                }
            }

            // From here on userInfo and PlayFabManager's profile are one shared object, so later
            // writes through either reference are seen by both.
            userInfo = PlayFabManager.instance.userInfo;

            #endregion
            
            yield return new WaitForEndOfFrame();

            #region Playfab add virtual currencies

            // Each flag is set by a PlayFab callback, on success or on error, and the coroutine
            // polls all three before reporting the sync as done.
            bool cogsAdded = false;
            bool gemsAdded = false;
            bool prodsAdded = false;

            #region Add cogs

            // cogsToAdd holds the net cogs change made while unsynced. A positive value goes out
            // as an Add request and a negative one as a Subtract request with the amount negated;
            // zero needs no request.
            if (gameSave.cogsToAdd > 0)
            {
                var request = new AddUserVirtualCurrencyRequest()
                {
                    Amount = instance.gameSave.cogsToAdd,
                    VirtualCurrency = "CO"
                };

                PlayFabClientAPI.AddUserVirtualCurrency(request, (PlayFab.ClientModels.ModifyUserVirtualCurrencyResult response) =>
                {
                    if (userInfo.UserVirtualCurrency.ContainsKey("CO"))
                        userInfo.UserVirtualCurrency["CO"] = response.Balance;

                    // Only the amount that was sent is removed from the pending delta, so changes
                    // made through AddCurrency while the request was in flight stay queued. For
                    // example, with 50 pending and 50 sent, a further 20 added meanwhile leaves
                    // 20.
                    gameSave.cogsToAdd -= request.Amount;
                    gameSave.cogs = response.Balance;

                    cogsAdded = true;
                },
                (PlayFab.PlayFabError error) =>
                {
                    // On error the pending delta is left untouched for the next sync; only the
                    // completion flag is set so the wait loop can finish.
                    cogsAdded = true;
                });
            }
            else if (gameSave.cogsToAdd < 0)
            {
                var request = new SubtractUserVirtualCurrencyRequest()
                {
                    Amount = -instance.gameSave.cogsToAdd,
                    VirtualCurrency = "CO"
                };

                PlayFabClientAPI.SubtractUserVirtualCurrency(request, (PlayFab.ClientModels.ModifyUserVirtualCurrencyResult response) =>
                {
                    if (userInfo.UserVirtualCurrency.ContainsKey("CO"))
                        userInfo.UserVirtualCurrency["CO"] = response.Balance;

                    gameSave.cogsToAdd += request.Amount;
                    gameSave.cogs = response.Balance;

                    cogsAdded = true;
                },
                (PlayFab.PlayFabError error) =>
                {
                    cogsAdded = true;
                });
            }
            else cogsAdded = true;

            #endregion

            yield return new WaitForEndOfFrame();

            #region Add gems

            // Same flow as the cogs block, for gems under the GE currency code and the gemsToAdd
            // field.
            if (gameSave.gemsToAdd > 0)
            {
                var request = new AddUserVirtualCurrencyRequest()
                {
                    Amount = instance.gameSave.gemsToAdd,
                    VirtualCurrency = "GE"
                };

                PlayFabClientAPI.AddUserVirtualCurrency(request, (PlayFab.ClientModels.ModifyUserVirtualCurrencyResult response) =>
                {
                    if (userInfo.UserVirtualCurrency.ContainsKey("GE"))
                        userInfo.UserVirtualCurrency["GE"] = response.Balance;

                    gameSave.gemsToAdd -= request.Amount;
                    gameSave.gems = response.Balance;

                    gemsAdded = true;
                },
                (PlayFab.PlayFabError error) =>
                {
                    gemsAdded = true;
                });
            }
            else if (gameSave.gemsToAdd < 0)
            {
                var request = new SubtractUserVirtualCurrencyRequest()
                {
                    Amount = -instance.gameSave.gemsToAdd,
                    VirtualCurrency = "GE"
                };

                PlayFabClientAPI.SubtractUserVirtualCurrency(request, (PlayFab.ClientModels.ModifyUserVirtualCurrencyResult response) =>
                {
                    if (userInfo.UserVirtualCurrency.ContainsKey("GE"))
                        userInfo.UserVirtualCurrency["GE"] = response.Balance;

                    gameSave.gemsToAdd += request.Amount;
                    gameSave.gems = response.Balance;

                    gemsAdded = true;
                },
                (PlayFab.PlayFabError error) =>
                {
                    gemsAdded = true;
                });

            }
            else gemsAdded = true;

            #endregion

            #region Add products

            // Pending products are deduplicated and those PlayFabManager already reports as owned
            // are dropped before calling the AddProducts cloud script. The queue is cleared only
            // after the script call succeeds; an error keeps it for a later sync.
            if (gameSave.prodsToAdd.Count > 0)
            {
                List<string> prodsFiltered = new List<string>();

                for(int i=0 ; i<gameSave.prodsToAdd.Count ; i++)
                {
                    if(!prodsFiltered.Contains(gameSave.prodsToAdd[i]) && 
                        !PlayFabManager.instance.OwnsProduct(gameSave.prodsToAdd[i]) )
                    {
                        prodsFiltered.Add(gameSave.prodsToAdd[i]);
                    }
                }

                if(prodsFiltered.Count > 0)
                {
                    var request = new ExecuteCloudScriptRequest()
                    {
                        FunctionName = "AddProducts",
                        GeneratePlayStreamEvent = true,
                        RevisionSelection = CloudScriptRevisionOption.Latest,
                        FunctionParameter = JsonWrapper.SerializeObject(prodsFiltered),
                    };

                    PlayFabClientAPI.ExecuteCloudScript(request, (ExecuteCloudScriptResult resp) =>
                    {
                        gameSave.prodsToAdd = new List<string>();
                        prodsAdded = true;
                    },
                    (PlayFabError err) =>
                    {
                        prodsAdded = true;
                    });
                }
                else
                {
                    prodsAdded = true;
                }
                
            }
            else prodsAdded = true;

            #endregion

            #endregion

            // Pushes the keys queued by the merge passes above while the currency and product
            // requests are still in flight.
            yield return StartCoroutine(UpdateWaitingData());

            // Polls once per frame until all three callbacks have answered.
            while(!cogsAdded || !gemsAdded || !prodsAdded)
                yield return new WaitForEndOfFrame();


            isSynced = true;

        }
        else
        {
            #region No connection

            // Offline branch: the same local to cloud merge as the online path, except that no
            // keys containing "Level" are taken from the cloud, nothing is sent, and the queue is
            // not cleared first, so queued keys from earlier offline sessions remain.
            for (int i = 0; i < gameSave.levels.Count; i++)
            {
                if (!userInfo.UserData.ContainsKey(levString + "_" + gameSave.levels[i].levelName))
                {
                    userInfo.UserData.Add(levString + "_" + gameSave.levels[i].levelName, new UserDataRecord() { Value = JsonWrapper.SerializeObject(gameSave.levels[i]) });
                }
                else
                {
                    LevelSaveData cloudLevel = BestOfTwoLevels(gameSave.levels[i],
                                                                JsonWrapper.DeserializeObject<LevelSaveData>(
                                                                    userInfo.UserData[levString + "_" + gameSave.levels[i].levelName].Value));


                    userInfo.UserData[levString + "_" + gameSave.levels[i].levelName].Value = JsonWrapper.SerializeObject(cloudLevel);

                }

            }

            foreach (KeyValuePair<string, UserDataRecord> kvp in userInfo.UserData)
            {
                if (!PlayFabManager.instance.userInfo.UserData.ContainsKey(kvp.Key))
                {
                    PlayFabManager.instance.userInfo.UserData.Add(kvp.Key, kvp.Value);

                    if (!gameSave.dataToUpdate.Contains(kvp.Key))
                        gameSave.dataToUpdate.Add(kvp.Key);
                }
            }

            userInfo = PlayFabManager.instance.userInfo;

            isSynced = true;
        }

        #endregion

        // Reached by both branches, including the offline path, which never set the flag.
        isSyncing = false;

        if (OnFinishSyncing != null) OnFinishSyncing();

        PlayFabManager.instance.UpdateInfo();
        yield return null;
    }

    /// <summary>
    /// Does nothing when lastLevel already holds a non-empty name; otherwise it walks
    /// gameSave.levels from the end and takes the highest-index level marked unlocked. If none is
    /// unlocked, lastLevel is left unchanged.
    /// </summary>
    public void SetLastLevel()
    {
        if (lastLevel != string.Empty) return;

        for (int i = gameSave.levels.Count - 1; i >= 0; i--)
        {
            if (gameSave.levels[i].unlocked)
            {
                lastLevel = gameSave.levels[i].levelName;
                break;
            }
        }
    }

    /// <summary>
    /// Key parts and defaults shared by the sync and save code; level records are stored in user
    /// data under levString + "_" + level name.
    /// </summary>
    string levString = "Level";
    string hatString = "currentHat";
    string characterString = "currentCharacter";
    string premiumString = "GamePremium";
    string maximString = "char_maxim";

    /// <summary>
    /// Currency is never sent here; the amount is added to the pending delta that Sync later sends
    /// as an add or subtract request, so negative amounts act as spending. The offline update event
    /// and PlayFabManager.OnUpdateInfo are raised, and the delta is saved locally so it survives a
    /// restart.
    /// </summary>
    public void AddCurrency(Currency currency, int currencyToAdd)
    {
        if (currency == Currency.Gems)
        {
            gameSave.gemsToAdd += currencyToAdd;
        }

        if (currency == Currency.Cogs)
        {
            gameSave.cogsToAdd += currencyToAdd;
        }

        if (OnOfflineCurrencyUpdate != null)
            OnOfflineCurrencyUpdate();

        PlayFabManager.OnUpdateInfo();

        SaveLocal();
    }
    


    /// <summary>
    /// Called by InternetReachabilityVerifier whenever connectivity changes; only a switch to
    /// NetVerified while logged out starts a new PlayFab login.
    /// </summary>
    void netStatusChanged(InternetReachabilityVerifier.Status newStatus)
    {

        if (newStatus == InternetReachabilityVerifier.Status.NetVerified && !PlayFabClientAPI.IsClientLoggedIn())
        {//On relog le joueur après chaque regain de connection !!!
            Debug.Log("Connecting to Playfab On Net Reachability");
            PlayFabManager.instance.Login();
        }
    }


    /// <summary>
    /// Returns at once; the write happens over the next frames through LocalSaveCoroutine.
    /// </summary>
    public void SaveLocal()
    {
        StartCoroutine(LocalSaveCoroutine());
    }

    string gameString;
    string usrInfoJSON;

    /// <summary>
    /// Serializes the save and then the cached profile to JSON and stores each under its path,
    /// yielding a frame between serializing and storing so the work is spread out. A null object is
    /// skipped; the other one is still written.
    /// </summary>
    IEnumerator LocalSaveCoroutine()
    {
        if (gameSave != null)
        {
            gameString = JsonWrapper.SerializeObject(gameSave);

            yield return null;

            ES2.Save(gameString, gameSavePath);
        }

        yield return null;

        if (userInfo != null)
        {
            usrInfoJSON = JsonWrapper.SerializeObject(userInfo);

            yield return null;

            ES2.Save(usrInfoJSON, userInfoPath);
        }
    }

    /// <summary>
    /// Restores the save and the cached profile from disk, or creates defaults when a file is
    /// missing, then writes both back. A fresh save gets its level list from CreateSaveFile, and a
    /// fresh profile gets zero balances for CO and GE so the ContainsKey checks in the currency
    /// callbacks find those entries.
    /// </summary>
    public void LoadLocal()
    {
        //Load game save
        if (!ES2.Exists(gameSavePath))
        {
            gameSave = new SaveData();
            CreateSaveFile();
            Debug.Log("Save file not found, creating new one");
        }
        else
        {
            string s = ES2.Load<string>(gameSavePath);
            gameSave = JsonWrapper.DeserializeObject<SaveData>(s);
        }

        //Load user info
        if (!ES2.Exists(userInfoPath))
        {
            userInfo = new GetPlayerCombinedInfoResultPayload()
            {
                AccountInfo = new UserAccountInfo(),
                CharacterInventories = new List<CharacterInventory>(),
                CharacterList = new List<CharacterResult>(),
                PlayerStatistics = new List<StatisticValue>(),
                TitleData = new Dictionary<string, string>(),
                UserData = new Dictionary<string, UserDataRecord>(),
                UserDataVersion = 0,
                UserInventory = new List<ItemInstance>(),
                UserReadOnlyData = new Dictionary<string, UserDataRecord>(),
                UserReadOnlyDataVersion = 0,
                UserVirtualCurrency = new Dictionary<string, int>(),
                UserVirtualCurrencyRechargeTimes = new Dictionary<string, VirtualCurrencyRechargeTime>()
            };

            userInfo.UserVirtualCurrency.Add("CO", 0);
            userInfo.UserVirtualCurrency.Add("GE", 0);
        }
        else
        {
            string s = ES2.Load<string>(userInfoPath);

            userInfo = JsonWrapper.DeserializeObject<GetPlayerCombinedInfoResultPayload>(s);
        }

        SaveLocal();
    }

    /// <summary>
    /// Options live in their own file and use Unity's JsonUtility, unlike the save and profile.
    /// FromJsonOverwrite fills the existing options object, so fields absent from the file keep
    /// their current values.
    /// </summary>
    public void LoadOptions()
    {
        if (!ES2.Exists(Application.persistentDataPath + "/options.dat"))
        {
            options = new GameOptions();
            SaveOptions();
        }
        else
        {
            string s = ES2.Load<string>(Application.persistentDataPath + "/options.dat");
            JsonUtility.FromJsonOverwrite(s, options);
        }
    }

    public void SaveOptions()
    {
        if (options != null)
        {
            string savedOptions = JsonUtility.ToJson(options);
            ES2.Save(savedOptions, Application.persistentDataPath + "/options.dat");
        }
    }


    /// <summary>
    /// Builds one LevelSaveData per level in world order and chains them through previousLevel and
    /// nextLevel. A level's nextLevel is written on the following iteration, before level is
    /// replaced. Trace for 1-1 then 1-2: the first pass creates 1-1 with no previous level; the
    /// second sets 1-1's nextLevel to "1-2", then creates 1-2 with previousLevel "1-1". The last
    /// level never gets a nextLevel. Only scene "1-1" starts unlocked, and levelNumber 1 marks the
    /// first of a world.
    /// </summary>
    public void CreateSaveFile()
    {
        string previousLevel = string.Empty;
        string nextLevel = string.Empty;

        LevelSaveData level = new LevelSaveData();

        for (int w = 0; w < gameInfo.worlds.Count; w++)
        {
            for (int l = 0; l < gameInfo.worlds[w].Levels.Count; l++)
            {
                if (previousLevel != string.Empty)
                {
                    nextLevel = gameInfo.worlds[w].Levels[l].sceneName;
                    level.nextLevel = nextLevel;

                }

                level = new LevelSaveData();

                level.levelName = gameInfo.worlds[w].Levels[l].sceneName;

                if (gameInfo.worlds[w].Levels[l].sceneName == "1-1")
                    level.unlocked = true;

                if (gameInfo.worlds[w].Levels[l].levelNumber == 1)
                    level.firstOfWorld = true;

                level.previousLevel = previousLevel;

                level.boss = gameInfo.worlds[w].Levels[l].boss;

                previousLevel = gameInfo.worlds[w].Levels[l].sceneName;

                gameSave.levels.Add(level);

            }
        }
    }

    /// <summary>
    /// The profile's user data is checked first; a hit returns a fresh object deserialized from
    /// JSON, so changing it leaves the stored record alone until SaveLevel runs. Otherwise the
    /// instance held in sav.levels is returned directly. An empty name or no match gives null.
    /// </summary>
    public LevelSaveData LoadLevel(SaveData sav, string levelName)
    {
        if (levelName == string.Empty) return null;

        // On regarde dans les userData
        if (userInfo != null && userInfo.UserData != null && userInfo.UserData.ContainsKey(levString + "_" + levelName))
        {
            LevelSaveData d = JsonWrapper.DeserializeObject<LevelSaveData>(userInfo.UserData[levString + "_" + levelName].Value);
            return d;
        }
        else
        {
            for (int l = 0; l < sav.levels.Count; l++)
            {
                if (levelName == sav.levels[l].levelName)
                {
                    return sav.levels[l];
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Writes one level to three places: its slot in gameSave.levels, the "Level_"-prefixed record
    /// in userInfo, and, when logged in, PlayFab user data. If the upload cannot happen or fails,
    /// the key is queued in dataToUpdate for UpdateWaitingData to resend. A null level or empty
    /// name skips all three writes, but the local save and OnLevelSave still run.
    /// </summary>
    public void SaveLevel(LevelSaveData level, string levelName, bool saveLocal = true)
    {
        if (userInfo == null)
            userInfo = new GetPlayerCombinedInfoResultPayload();

        if (userInfo.UserData == null)
            userInfo.UserData = new Dictionary<string, UserDataRecord>();


        if (level != null && levelName != string.Empty)
        {

            for (int l = 0; l < gameSave.levels.Count; l++)
            {
                if (levelName == gameSave.levels[l].levelName)
                {
                    gameSave.levels[l] = level;
                    break;
                }
            }

            var request = new UpdateUserDataRequest()
            {
                Data = new Dictionary<string, string>()
                    {
                        {levString+"_"+levelName, JsonWrapper.SerializeObject(level)}
                    }
            };

            if (userInfo.UserData.ContainsKey(levString+"_"+levelName))
                userInfo.UserData[levString + "_" + levelName].Value = JsonWrapper.SerializeObject(level);
            else
                userInfo.UserData.Add(levString + "_" + levelName, new UserDataRecord() { Value = JsonWrapper.SerializeObject(level) });

            if (PlayFabClientAPI.IsClientLoggedIn())
                PlayFabClientAPI.UpdateUserData(request, (response) =>
                {
                    // The reported data version is kept only when no other keys wait for upload.
                    if (gameSave.dataToUpdate.Count == 0 && userInfo != null)
                        userInfo.UserDataVersion = response.DataVersion;

                },
                 (error) =>
                 {
                     if (!gameSave.dataToUpdate.Contains(levString+"_" + levelName))
                         gameSave.dataToUpdate.Add(levString + "_" + levelName);
                 });

            else
            {
                if (!gameSave.dataToUpdate.Contains(levString+"_" + levelName))
                    gameSave.dataToUpdate.Add(levString + "_" + levelName);
            }

        }


        if (saveLocal) SaveLocal();

        if (OnLevelSave != null) OnLevelSave(level, levelName);
    }

    /// <summary>
    /// Flushes dataToUpdate in UpdateUserData batches of up to ten keys, sending a batch when it
    /// reaches ten entries or when the loop is on the last queued key. With 23 queued keys,
    /// requests go out at indices 9, 19 and 22. Keys missing from userInfo are skipped.
    /// waitingAnswers counts open requests, and the queue is cleared only if every request
    /// succeeded; one error keeps every key for a retry.
    /// </summary>
    IEnumerator UpdateWaitingData()
    {
        if (PlayFabClientAPI.IsClientLoggedIn())
        {
            string dataName;
            string dataValue;

            bool errorDuringUpdate = false;
            int waitingAnswers = 0;

            Dictionary<string, string> dataBatch = new Dictionary<string, string>();

            for (int i = 0; i < gameSave.dataToUpdate.Count; i++)
            {

                if (userInfo.UserData.ContainsKey(gameSave.dataToUpdate[i]))
                {
                    dataName = gameSave.dataToUpdate[i];
                    dataValue = userInfo.UserData[dataName].Value;

                    dataBatch.Add(dataName, dataValue);


                    if (i >= 0)
                    {
                        if (dataBatch.Count == 10 || i == instance.gameSave.dataToUpdate.Count - 1)
                        {
                            var request = new UpdateUserDataRequest()
                            {
                                Data = dataBatch
                            };

                            waitingAnswers++;
                            PlayFabClientAPI.UpdateUserData(request, (res) => {
                                waitingAnswers--;
                            },
                            (error) =>
                            {
                                errorDuringUpdate = true;
                                waitingAnswers--;
                            });

                            // Clear runs right after the request is built, so each request is
                            // given its data before the next batch starts filling the same
                            // dictionary.
                            dataBatch.Clear();
                        }
                    }
                }
            }

            while (waitingAnswers > 0)
                yield return new WaitForEndOfFrame();

            if (!errorDuringUpdate)
            {
                gameSave.dataToUpdate.Clear();
            }


        }

        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Linear search through every world's levels by scene name; an empty name or no match returns
    /// null.
    /// </summary>
    public Level GetLevelByName(string levelName)
    {

        if (levelName == string.Empty) return null;

        for (int w = 0; w < gameInfo.worlds.Count; w++)
        {
            for (int l = 0; l < gameInfo.worlds[w].Levels.Count; l++)
            {
                if (gameInfo.worlds[w].Levels[l].sceneName == levelName)
                {
                    return gameInfo.worlds[w].Levels[l];
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Null arguments are replaced with fresh empty objects, so currentLevel and currentLevelData
    /// are never null afterwards. The three big-coin displays, indices 0 to 2, are refreshed only
    /// when a game manager is present.
    /// </summary>
    public void SetCurrentLevel(LevelSaveData levelData, Level l)
    {
        currentLevel = l == null ? new Level() : l;
        currentLevelData = levelData == null ? new LevelSaveData() : levelData;

        tempLevel = new LevelSaveData();
 
        tempLevel.bigPiece1 = currentLevelData.bigPiece1;
        tempLevel.bigPiece2 = currentLevelData.bigPiece2;
        tempLevel.bigPiece3 = currentLevelData.bigPiece3;

        if (Manager.MasterGame != null)
        {
            Manager.MasterGame.gameUi.updateBigCoin(0);
            Manager.MasterGame.gameUi.updateBigCoin(1);
            Manager.MasterGame.gameUi.updateBigCoin(2);
        }
    }

    /// <summary>
    /// Merges two records of the same level, keeping the better progress of each. If exactly one is
    /// null the other is returned. If the compared fields are all equal, l1 is returned unchanged;
    /// helperFriends, askedHelperFriends and the level links are not part of that comparison.
    /// Otherwise the level key is queued for upload and a new merged record is built.
    /// </summary>
    public LevelSaveData BestOfTwoLevels(LevelSaveData l1, LevelSaveData l2)
    {
        if (l1 != null && l2 == null)
            return l1;
        else if (l2 != null && l1 == null)
            return l2;

        bool hasChanged = (l1.bestTime != l2.bestTime ||
                        l1.bigPiece1 != l2.bigPiece1 ||
                        l1.bigPiece2 != l2.bigPiece2 ||
                        l1.bigPiece3 != l2.bigPiece3 ||
                        l1.boss != l2.boss ||
                        l1.bought != l2.bought ||
                        l1.bronze != l2.bronze ||
                        l1.collectedCoins != l2.collectedCoins ||
                        l1.ennemiesKilled != l2.ennemiesKilled ||
                        l1.finished != l2.finished ||
                        l1.firstOfWorld != l2.firstOfWorld ||
                        l1.gold != l2.gold ||
                        l1.GoldenCoin != l2.GoldenCoin ||
                        l1.GoldenNano != l2.GoldenNano ||
                        l1.GoldenStage != l2.GoldenStage ||
                        l1.silver != l2.silver ||
                        l1.starCount != l2.starCount ||
                        l1.unlocked != l2.unlocked);


        if (hasChanged)
        {
            if (!gameSave.dataToUpdate.Contains(levString+"_" + l1.levelName))
                gameSave.dataToUpdate.Add(levString + "_" + l1.levelName);
        }
        else return l1;


        LevelSaveData lOut = new LevelSaveData();
        lOut.levelName = l1.levelName;


		// A best time of 0 means no time recorded, so it never wins: 0 and 42 give 42, while 30
		// and 42 give 30.
		if (l1.bestTime == 0) lOut.bestTime = l2.bestTime;
		else if (l2.bestTime == 0) lOut.bestTime = l1.bestTime;
		else lOut.bestTime = Math.Min (l1.bestTime, l2.bestTime);

        // The friend lists are unioned: all of l1's entries, then l2's entries that are not
        // already in the list. If both are null or empty, the merged list is left as
        // LevelSaveData's default.
        if ((l1.helperFriends != null && l1.helperFriends.Count > 0) ||
            (l2.helperFriends != null && l2.helperFriends.Count > 0))
        {
            lOut.helperFriends = new List<string>();

            for (int i = 0; l1.helperFriends != null && i < l1.helperFriends.Count; i++)
            {
                lOut.helperFriends.Add(l1.helperFriends[i]);
            }

            for (int i = 0; l2.helperFriends != null && i < l2.helperFriends.Count; i++)
            {
                if (!lOut.helperFriends.Contains(l2.helperFriends[i]))
                    lOut.helperFriends.Add(l2.helperFriends[i]);
            }
        }


        if ((l1.askedHelperFriends != null && l1.askedHelperFriends.Count > 0) ||
            (l2.askedHelperFriends != null && l2.askedHelperFriends.Count > 0))
        {
            lOut.askedHelperFriends = new List<string>();

            for (int i = 0; l1.askedHelperFriends != null && i < l1.askedHelperFriends.Count; i++)
            {
                lOut.askedHelperFriends.Add(l1.askedHelperFriends[i]);
            }

            for (int i = 0; l2.askedHelperFriends != null && i < l2.askedHelperFriends.Count; i++)
            {
                if (!lOut.askedHelperFriends.Contains(l2.askedHelperFriends[i]))
                    lOut.askedHelperFriends.Add(l2.askedHelperFriends[i]);
            }
        }


        lOut.bigPiece1 = l1.bigPiece1 || l2.bigPiece1;
        lOut.bigPiece2 = l1.bigPiece2 || l2.bigPiece2;
        lOut.bigPiece3 = l1.bigPiece3 || l2.bigPiece3;
        lOut.gold = l1.gold || l2.gold;
        // Medals cascade, so gold implies silver and silver implies bronze; a record with only
        // gold set comes out with all three.
        lOut.silver = l1.silver || l2.silver || lOut.gold;
        lOut.bronze = l1.bronze || l2.bronze || lOut.silver || lOut.gold;
        lOut.collectedCoins = Math.Max(l1.collectedCoins, l2.collectedCoins);
        lOut.ennemiesKilled = Math.Max(l1.ennemiesKilled, l2.ennemiesKilled);
        lOut.boss = l1.boss || l2.boss;
        lOut.finished = l1.finished || l2.finished;
        lOut.firstOfWorld = l1.firstOfWorld || l2.firstOfWorld;
        // Not merged from either input; it is true only for the level named by NodeToUnlock.
        lOut.firstTimeUnlock = NodeToUnlock == lOut.levelName;
        lOut.unlocked = l1.unlocked || l2.unlocked;
        lOut.bought = l1.bought || l2.bought;
        // l1's link wins unless it equals string.Empty, in which case l2's is used.
        lOut.nextLevel = l1.nextLevel != string.Empty ? l1.nextLevel : l2.nextLevel;
        lOut.previousLevel = l1.previousLevel != string.Empty ? l1.previousLevel : l2.previousLevel;

        lOut.starCount = Mathf.Max(l1.starCount, l2.starCount);
        lOut.GoldenNano = l1.GoldenNano || l2.GoldenNano;
        lOut.GoldenCoin = l1.GoldenCoin || l2.GoldenCoin;
        lOut.GoldenStage = l1.GoldenStage || l2.GoldenStage;

        return lOut;
    }

    /// <summary>
    /// Rebuilds gameInfo.worlds from the LevelData.xml file in the streaming assets save folder.
    /// Each World element gives a world, and each Level child under Levels gives a Level with its
    /// medal times and minimum counts. Int32.Parse throws on malformed numbers and a missing
    /// element leads to a null reference, either of which aborts before gameInfo.worlds is
    /// replaced.
    /// </summary>
    public void Generate()
	{
        List<worldData> lstWorld = new List<worldData>();


        string filepath = Application.streamingAssetsPath + "/save/" + "LevelData.xml";
        XmlDocument xmlDoc = new XmlDocument(); //xmlDoc is the new xml document.
        xmlDoc.Load(filepath); //load the file.

        // Once set, this flag is never reset, so every level after the one named by
        // firstComingSoon, across later worlds too, is flagged comingSoon.
        bool FirstComingSoon = false;
        
		foreach (XmlNode world in xmlDoc.GetElementsByTagName("World"))
		{         
			worldData tempworld = new worldData();
			
			tempworld.worldName = world.SelectSingleNode("WorldName").InnerText;
			tempworld.worldNumber = Int32.Parse(world.SelectSingleNode("WorldNumber").InnerText);
			tempworld.unlocked = Int32.Parse(world.SelectSingleNode("Unlocked").InnerText) == 1 ? true : false;
			
			XmlNodeList LevelXmlNode = world.SelectSingleNode("Levels").SelectNodes("Level");
			
		    
			foreach (XmlNode level in LevelXmlNode)
			{
				Level templevel = new Level();
				
				templevel.sceneName = level.SelectSingleNode("SceneName").InnerText;

                if(templevel.sceneName == firstComingSoon)
                    FirstComingSoon = true;

                templevel.comingSoon = FirstComingSoon;

                if (templevel.sceneName == "1-1")
                    templevel.defaultUnlock = true;
				
				templevel.worldNb = Int32.Parse(level.SelectSingleNode("WorldNb").InnerText);
				templevel.levelNumber = Int32.Parse(level.SelectSingleNode("LevelNumber").InnerText);
				templevel.boss = Int32.Parse(level.SelectSingleNode("Boss").InnerText) == 1 ? true : false;
				templevel.bronzeTime = Int32.Parse(level.SelectSingleNode("BronzeTime").InnerText);
				templevel.silverTime = Int32.Parse(level.SelectSingleNode("SilverTime").InnerText);
				templevel.goldTime = Int32.Parse(level.SelectSingleNode("GoldTime").InnerText);
				templevel.minCoins = Int32.Parse(level.SelectSingleNode("MinCoins").InnerText);
                templevel.minEnnemies = Int32.Parse(level.SelectSingleNode("MinEnnemies").InnerText);
				
				tempworld.Levels.Add(templevel);
			}
			lstWorld.Add(tempworld);
		}
		gameInfo.worlds = lstWorld;
	}

    #region STATIC

    /// <summary>
    /// Filled in Awake with the padded strings for 0 to 299.
    /// </summary>
    public static string[] numbersTxt;

    public static Action OnOfflineCurrencyUpdate;

    /// <summary>
    /// Raised at the end of every SaveLevel call with the level and the name passed to it.
    /// </summary>
    public static Action<LevelSaveData, string> OnLevelSave;
    #endregion
}
