/*
 * Connects game events to platform achievement and leaderboard services. One persistent component
 * signs the player in through the Google Play Games plugin and Unity's Social API. It then turns
 * level ends, coins, gems and enemy kills into achievement progress and leaderboard scores.
 * Counters on StatsManager.instance.stats are raised before any reporting, so they grow even when
 * nothing is sent. Android uses fixed Play Games IDs, iPhone uses named achievement strings and a
 * "world_level" leaderboard ID, and ResetOrientation runs at startup and after each leaderboard
 * screen closes.
 */
using UnityEngine.SocialPlatforms;
using UnityEngine;
using UnityEngine.Analytics;
using GooglePlayGames.BasicApi;

/// <summary>
/// Only one copy can sit on a given GameObject; copies on other GameObjects are removed by the
/// singleton check in Awake.
/// </summary>
[DisallowMultipleComponent]
public class AchievementsAndLeaderboards : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to run Awake; callers reach the service through it, and later
    /// instances destroy themselves instead of replacing it.
    /// </summary>
    public static AchievementsAndLeaderboards Instance;
    /// <summary>
    /// Records Screen.orientation at the moment sign-in or a leaderboard is requested.
    /// </summary>
    ScreenOrientation lastScreenOrientation;

    private void Awake()
    {
        // Runs before the singleton check, so even a duplicate that is about to be destroyed
        // switches a portrait screen to auto-rotation.
        ResetOrientation();

        // Keeps the first instance alive across scene loads; a duplicate is marked too but is
        // destroyed just below.
        DontDestroyOnLoad(gameObject);
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            // Destroys the whole GameObject, not just this component, so anything else attached to
            // a duplicate is removed as well.
            Destroy(gameObject);
        }
    }
    // Use this for initialization
    void Start()
    {
        lastScreenOrientation = Screen.orientation;

        // Builds a Play Games configuration with the builder's defaults and no extra options.
        GooglePlayGames.BasicApi.PlayGamesClientConfiguration config =
            new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder()
            .Build();

        Debug.Log("GPG BUILD");
        // InitializeInstance has to run before Activate; Activate makes Play Games the active
        // Social platform, so later Social.localUser and Social.ReportProgress calls go through
        // it.
        GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);
        Debug.Log("GPG INIT");
        GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
        GooglePlayGames.PlayGamesPlatform.Activate();
        Debug.Log("GPG ACTIVATE !");

        // The result goes to SignInCallback, which schedules retries when sign-in fails.
        Social.localUser.Authenticate(SignInCallback);

        // On iPhone a second Authenticate is issued with the same callback, so SignInCallback can
        // run twice at startup.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Social.localUser.Authenticate(SignInCallback);
        }
    }

    /// <summary>
    /// Public entry for a sign-in button and also the target of the timed retry in SignInCallback,
    /// which calls it by its string name, so renaming it breaks the retry.
    /// </summary>
    public void SignIn() {
        lastScreenOrientation = Screen.orientation;

        Debug.Log("signInButton clicked!");

        // Only asks for authentication when Play Games reports no signed-in user, so a player who
        // is already signed in is not prompted again.
        if (!GooglePlayGames.PlayGamesPlatform.Instance.localUser.authenticated)
        {
            Social.localUser.Authenticate(SignInCallback);
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // authenticate user:
            Social.localUser.Authenticate((bool success) => {
                if (success)
                {
                    Social.ReportProgress("welcome", 100, (bool welcomeSuccess) => { });
                }
                else
                {
                    Debug.Log("Failed to authenticate");
                }
            });
        }
    }

    /// <summary>
    /// Only the two portrait orientations are changed; a landscape lock is left as it is, and
    /// AutoRotation lets the device choose the orientation again.
    /// </summary>
    void ResetOrientation()
    {
        if (Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown)
            Screen.orientation = ScreenOrientation.AutoRotation;
    }

    /// <summary>
    /// Counts failed sign-ins. Nothing here resets it, so the limit of 100 retries applies for the
    /// lifetime of the object.
    /// </summary>
    int loginTry = 0;

    /// <summary>
    /// Handles every Authenticate result from Start and SignIn. On success it completes a sign-in
    /// achievement and logs an analytics signup. On failure it schedules another SignIn.
    /// </summary>
    public void SignInCallback(bool success) {
        Debug.Log("Sign in CALLBACK");
        if (success)
        {
            Debug.Log("Google Play Signed in!");
            // Marks a Play Games achievement fully complete (100) and records a Unity Analytics
            // signup with the Google network.
            Social.ReportProgress("CgkIyOWFkJ0OEAIQXA", 100, (bool ok) => { });
            AnalyticsEvent.UserSignup(AuthorizationNetwork.Google, null);
        }
        else
        {
            Debug.Log("Google Play Signed ERROR !");
            // Each failure schedules SignIn one second later. For example, loginTry runs from 0 up
            // to 100, giving 100 retries; failures after that are only logged.
            if (loginTry < 100)
            {
                loginTry++;
                Invoke("SignIn", 1);
            }
        }


        // This block runs in addition to the one above, so a successful iPhone sign-in reports
        // both the Play Games ID and a Game Center ID and logs two signup events.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (success)
            {
                Debug.Log("GameCenter Signed in!");
                Social.ReportProgress("achievement_welcome_to_the_mecaworld_", 100, (bool ok) => { });
                AnalyticsEvent.UserSignup(AuthorizationNetwork.GameCenter, null);
            }
        }
    }

    //send achievement and leaderboard event :d
    bool firstTry;
    /// <summary>
    /// Call once per finished level. It reports the first-level achievement, submits the time and
    /// coins, then saves stats, and adds the boss achievement on level 12.
    /// </summary>
    public void EndLevel()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            // Picks the first-level achievement ID for the current platform; the ternary only
            // matters inside this iPhone-or-Android check.
            string achievementID = Application.platform == RuntimePlatform.IPhonePlayer ? "achievement_one_small_step_for_the_robot..." : "CgkIyOWFkJ0OEAIQAQ";
            Social.ReportProgress(achievementID, 100, (bool success) => { Debug.Log("First level : " + success); });
        }

        // SubmitTime and SubmitCoins both read GameData.instance.tempLevel and currentLevel, so
        // these must still hold the finished level when EndLevel is called.
        SubmitTime();
        SubmitCoins(GameData.instance.tempLevel.collectedCoins);
        // Stats are saved once SubmitCoins has added this level's coins to stats.collectedCoins.
        StatsManager.instance.SaveStats();
        // SubmitBoss repeats this level-12 check itself, so calling it directly on another level
        // does nothing.
        if(GameData.instance.currentLevel.levelNumber == 12)
        {
            SubmitBoss();
        }
    }

    /// <summary>
    /// Posts the level's best time to that level's leaderboard in whole milliseconds. For example,
    /// a bestTime of 12.3456 seconds becomes 12345.6 and is floored to 12345.
    /// </summary>
    public void SubmitTime() {
        long newTime = Mathf.FloorToInt(GameData.instance.tempLevel.bestTime * 1000);
        // On Android the table returns null for level 12 and for unknown worlds, so the empty
        // check below skips posting for them.
        string leaderId = GetLeaderboardId(GameData.instance.currentLevel.worldNb, GameData.instance.currentLevel.levelNumber);
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            if (!string.IsNullOrEmpty(leaderId))
            {
                Social.ReportScore(newTime, leaderId, (bool success) => {
                    Debug.Log("Leaderboard update success: " + success);
                });
            }
        }
    }

    /// <summary>
    /// Reports the boss achievement for the current world after a level-12 finish, using a separate
    /// ID table for each platform.
    /// </summary>
    void SubmitBoss()
    {
        if(GameData.instance.currentLevel.levelNumber != 12)
            return;

        // The ID stays empty on other platforms or for worlds outside 1 to 6, and the check at the
        // end then skips reporting.
        string id = string.Empty;

        if(Application.platform == RuntimePlatform.Android)
        {
            switch (GameData.instance.currentLevel.worldNb)
            {
                case 1:
                    id = "CgkIyOWFkJ0OEAIQAg";
                    break;
                case 2:
                    id = "CgkIyOWFkJ0OEAIQBA";
                    break;
                case 3:
                    id = "CgkIyOWFkJ0OEAIQAw";
                    break;
                case 4:
                    id = "CgkIyOWFkJ0OEAIQBg";
                    break;
                case 5:
                    id = "CgkIyOWFkJ0OEAIQBQ";
                    break;
                case 6:
                    id = "CgkIyOWFkJ0OEAIQDw";
                    break;
            }
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            switch (GameData.instance.currentLevel.worldNb)
            {
                case 1:
                    id = "achievement_mec...arrr_";
                    break;
                case 2:
                    id = "achievement_king_konx";
                    break;
                case 3:
                    id = "achievement_king_of_the_mountain";
                    break;
                case 4:
                    id = "achievement_queen_of_the_west";
                    break;
                case 5:
                    id = "achievement_clash_of_titans";
                    break;
                case 6:
                    id = "achievement_save_the_princess_save_the_world";
                    break;
            }
        }


        // Reports nothing unless one of the two tables above set an ID.
        if (id != string.Empty) { 
            Social.ReportProgress(id, 100, (bool success) => {
                Debug.Log("boss achievement : " + success);
            });
        }
    }

    /// <summary>
    /// Adds the coins to the lifetime total, then reports progress. Play Games incremental
    /// achievements advance one step per full ten coins. For example, 37 coins give 3 steps; the
    /// leftover 7 is not carried into the next call, and 9 coins give none.
    /// </summary>
    public void SubmitCoins(int coinsToSubmit) {
        StatsManager.instance.stats.collectedCoins += coinsToSubmit;
        int coinstoin10 = Mathf.FloorToInt(coinsToSubmit / 10f);

        // This return also skips the iPhone block below, so iPhone progress depends on the same
        // Play Games sign-in check.
        if(!GooglePlayGames.PlayGamesPlatform.Instance.localUser.authenticated)
        {
            return;
        }

        if (coinstoin10 > 0)
        {
            // Completes the first-coins achievement outright, then adds the same step count to
            // each of seven incremental achievements.
            GooglePlayGames.PlayGamesPlatform.Instance.ReportProgress("CgkIyOWFkJ0OEAIQUQ", 100, (bool success) => { Debug.Log("First Dime : " + success); });
            GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement("CgkIyOWFkJ0OEAIQVQ", coinstoin10, (bool success) => {  });
            GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement("CgkIyOWFkJ0OEAIQVw", coinstoin10, (bool success) => { });
            GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement("CgkIyOWFkJ0OEAIQWA", coinstoin10, (bool success) => { });
            GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement("CgkIyOWFkJ0OEAIQVg", coinstoin10, (bool success) => { });
            GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement("CgkIyOWFkJ0OEAIQUw", coinstoin10, (bool success) => { });
            GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement("CgkIyOWFkJ0OEAIQVA", coinstoin10, (bool success) => { });
            GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement("CgkIyOWFkJ0OEAIQUg", coinstoin10, (bool success) => { });
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Social.ReportProgress("achievement_my_precious", 100, (bool success) => { Debug.Log("First Dime : " + success); });
            // iPhone progress is the lifetime total as a clamped percentage of each threshold. For
            // example, with 2500 coins the 100 and 1000 thresholds report 100, 5000 reports 50 and
            // 8000 reports 31.25.
            double ach_beginning = Mathf.Clamp01((float)StatsManager.instance.stats.collectedCoins / 100f) * 100f;
            Social.ReportProgress("achievement_the_beginning_of_fortune", ach_beginning, (bool success) => { });
            double ach_pockmon = Mathf.Clamp01((float)StatsManager.instance.stats.collectedCoins / 1000f) * 100f;
            Social.ReportProgress("achievement_pocket_money", ach_pockmon, (bool success) => { });
            double ach_col = Mathf.Clamp01((float)StatsManager.instance.stats.collectedCoins / 5000f) * 100f;
            Social.ReportProgress("achievement_cog_collector", ach_col, (bool success) => { });
            double ach_hardearned = Mathf.Clamp01((float)StatsManager.instance.stats.collectedCoins / 8000f) * 100f;
            Social.ReportProgress("achievement_hard_earned_money", ach_hardearned, (bool success) => { });
            double ach_max = Mathf.Clamp01((float)StatsManager.instance.stats.collectedCoins / 10000f) * 100f;
            Social.ReportProgress("achievement_money_money_money_", ach_max, (bool success) => { });
            double ach_banker = Mathf.Clamp01((float)StatsManager.instance.stats.collectedCoins / 30000f) * 100f;
            Social.ReportProgress("achievement_banker", ach_banker, (bool success) => { });
            double ach_gold = Mathf.Clamp01((float)StatsManager.instance.stats.collectedCoins / 50000f) * 100f;
            Social.ReportProgress("achievement_golden_robot_", ach_gold, (bool success) => { });
        }
    }

    /// <summary>
    /// Adds gems to the lifetime total and advances seven Play Games incremental achievements by
    /// the full gem count, with no tens rounding as SubmitCoins uses, and reports iPhone
    /// percentages after that.
    /// </summary>
    public void SubmitGems(int gemsToSubmit) {
        StatsManager.instance.stats.collectedGems += gemsToSubmit;

        // Like SubmitCoins, the stat is already updated when this returns for a player who is not
        // signed in, and the iPhone reporting below is skipped as well.
        if (!GooglePlayGames.PlayGamesPlatform.Instance.localUser.authenticated)
        {
            return;
        }

        GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement("CgkIyOWFkJ0OEAIQXQ", gemsToSubmit, (bool success) => { });
        GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement("CgkIyOWFkJ0OEAIQXg", gemsToSubmit, (bool success) => { });
        GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement("CgkIyOWFkJ0OEAIQXw", gemsToSubmit, (bool success) => { });
        GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement("CgkIyOWFkJ0OEAIQYA", gemsToSubmit, (bool success) => { });
        GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement("CgkIyOWFkJ0OEAIQYQ", gemsToSubmit, (bool success) => { });
        GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement("CgkIyOWFkJ0OEAIQYg", gemsToSubmit, (bool success) => { });
        GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement("CgkIyOWFkJ0OEAIQYw", gemsToSubmit, (bool success) => { });

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // Same clamped-percentage rule as coins. For example, with 120 gems the 50 and 100
            // thresholds report 100, 500 reports 24 and 1000 reports 12.
            double ach_curse = Mathf.Clamp01((float)StatsManager.instance.stats.collectedGems / 50f) * 100f;
            Social.ReportProgress("achievement_the_curse_of_the_black_gem", ach_curse, (bool success) => { });
            double ach_riders = Mathf.Clamp01((float)StatsManager.instance.stats.collectedGems / 100f) * 100f;
            Social.ReportProgress("achievement_riders_of_the_lost_gems", ach_riders, (bool success) => { });
            double ach_framed = Mathf.Clamp01((float)StatsManager.instance.stats.collectedGems / 500f) * 100f;
            Social.ReportProgress("achievement_who_framed_my_gems", ach_framed, (bool success) => { });
            double ach_sky = Mathf.Clamp01((float)StatsManager.instance.stats.collectedGems / 1000f) * 100f;
            Social.ReportProgress("achievement_mixam_in_the_sky_with_gems", ach_sky, (bool success) => { });
            double ach_shine = Mathf.Clamp01((float)StatsManager.instance.stats.collectedGems / 2000f) * 100f;
            Social.ReportProgress("achievement_shine_on_you_crazy_gem_", ach_shine, (bool success) => { });
            double ach_tue = Mathf.Clamp01((float)StatsManager.instance.stats.collectedGems / 5000f) * 100f;
            Social.ReportProgress("achievement_good_bye_gem_tuesday", ach_tue, (bool success) => { });
            double ach_mil = Mathf.Clamp01((float)StatsManager.instance.stats.collectedGems / 10000f) * 100f;
            Social.ReportProgress("achievement_if_i_had_a_million_gems", ach_mil, (bool success) => { });
        }
    }

    /// <summary>
    /// Opens the Play Games leaderboard for one level, signing the player in first when needed, and
    /// puts a portrait screen back to auto-rotation once the UI closes.
    /// </summary>
    public void LoadLevelLeaderBoard(int world, int level)
    {
        lastScreenOrientation = Screen.orientation;

        // The ID is worked out once and captured by the callbacks below, so it reflects the world
        // and level passed in, not any later ones.
        string id = GetLeaderboardId(world, level);
        if (GooglePlayGames.PlayGamesPlatform.Instance.localUser.authenticated)
        {
            GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI(id, (status) => {
                ResetOrientation();
            });
        }
        else
        {
            // Passing false as the silent flag allows an interactive sign-in; the leaderboard is
            // opened in the callback whatever the success value, and the orientation is reset
            // after each UI.
            GooglePlayGames.PlayGamesPlatform.Instance.Authenticate((bool success) => {
                ResetOrientation();
                GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI(id, (status) => {
                    ResetOrientation();
                });
            }, false);
        }

        // On iPhone the general leaderboard UI is opened as well, after the Play Games calls
        // above.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Social.ShowLeaderboardUI();
        }
    }
    /// <summary>
    /// Opens the active Social platform's list of all leaderboards on mobile only; other platforms
    /// do nothing.
    /// </summary>
    public void ShowAllLeaderBoards() {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            Social.ShowLeaderboardUI();
        }
    }


    /// <summary>
    /// Opens the active Social platform's achievements screen on mobile only.
    /// </summary>
    public void ShowAchievements()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            Social.ShowAchievementsUI();
        }
    }

    /// <summary>
    /// Each call counts one enemy kill: it raises the stat, completes the first-kill achievement
    /// and adds 1 to seven Play Games incremental achievements, then reports iPhone percentages.
    /// </summary>
    public void SubmitNanoKill()
    {
        StatsManager.instance.stats.EnnemyKillCount += 1;
        GooglePlayGames.PlayGamesPlatform.Instance.ReportProgress("CgkIyOWFkJ0OEAIQCQ", 100, (bool success) => { Debug.Log("First kill : " + success); });
        GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement("CgkIyOWFkJ0OEAIQCg", 1, (bool success) => { });
        GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement("CgkIyOWFkJ0OEAIQCw", 1, (bool success) => { });
        GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement("CgkIyOWFkJ0OEAIQDQ", 1, (bool success) => { });
        GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement("CgkIyOWFkJ0OEAIQDA", 1, (bool success) => { });
        GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement("CgkIyOWFkJ0OEAIQWw", 1, (bool success) => { });
        GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement("CgkIyOWFkJ0OEAIQDg", 1, (bool success) => { });
        GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement("CgkIyOWFkJ0OEAIQWg", 1, (bool success) => { });


        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Social.ReportProgress("achievement_first_kill", 100, (bool success) => { Debug.Log("First kill : " + success); });
            // Clamped percentage of the kill total. For example, 45 kills report 100 for the 30
            // threshold, 45 for 100 and 9 for 500.
            double ach_rookie = Mathf.Clamp01((float)StatsManager.instance.stats.EnnemyKillCount / 30f) * 100f;
            Social.ReportProgress("achievement_rookie_hunter", ach_rookie, (bool success) => { });
            double ach_nano_killer = Mathf.Clamp01((float)StatsManager.instance.stats.EnnemyKillCount / 100f) * 100f;
            Social.ReportProgress("achievement_nano_killer", ach_nano_killer, (bool success) => { });
            double ach_warrior = Mathf.Clamp01((float)StatsManager.instance.stats.EnnemyKillCount / 500f) * 100f;
            Social.ReportProgress("achievement_warrior", ach_warrior, (bool success) => { });
            double ach_die = Mathf.Clamp01((float)StatsManager.instance.stats.EnnemyKillCount / 1000f) * 100f;
            Social.ReportProgress("achievement_die_nanos_die_", ach_die, (bool success) => { });
            double ach_hasta = Mathf.Clamp01((float)StatsManager.instance.stats.EnnemyKillCount / 2000f) * 100f;
            Social.ReportProgress("achievement_hasta_la_vista_nano_", ach_hasta, (bool success) => { });
            double ach_exter = Mathf.Clamp01((float)StatsManager.instance.stats.EnnemyKillCount / 5000f) * 100f;
            Social.ReportProgress("achievement_exterminanotor_", ach_exter, (bool success) => { });
            double ach_arma = Mathf.Clamp01((float)StatsManager.instance.stats.EnnemyKillCount / 10000f) * 100f;
            Social.ReportProgress("achievement_mecarmageddon_", ach_arma, (bool success) => { });
        }



    }

    /// <summary>
    /// Marks one achievement complete with an ID supplied by the caller. The same string goes to
    /// Play Games and, on iPhone, to Social, so it must be valid for the platform in use.
    /// </summary>
    public void CompleteAchievement(string achievementId)
    {
        // The iPhone report below is also gated behind this Play Games sign-in check.
        if (!GooglePlayGames.PlayGamesPlatform.Instance.localUser.authenticated) {
            return;
        }

        GooglePlayGames.PlayGamesPlatform.Instance.ReportProgress(achievementId, 100, (bool success) => { Debug.Log("Completed Achievement : " + achievementId); });

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Social.ReportProgress(achievementId, 100, (bool success) => { Debug.Log("Completed Achievement : " + achievementId); });
        }
    }

    //deps of world and level number !!
    public string GetLeaderboardId(int world, int level)
    {
        // On iPhone the ID is built from the two numbers with no range check, for example world 3
        // level 7 gives "3_7".
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return world + "_" + level;
        }

        // Android table covering worlds 1 to 6 and levels 1 to 11; level 12, any other level and
        // any other world return null, which SubmitTime treats as no leaderboard.
        switch (world)
        {
            case 1:
                switch (level)
                {
                    case 1:
                        return "CgkIyOWFkJ0OEAIQBw";
                    case 2:
                        return "CgkIyOWFkJ0OEAIQEA";
                    case 3:
                        return "CgkIyOWFkJ0OEAIQEQ";
                    case 4:
                        return "CgkIyOWFkJ0OEAIQEg";
                    case 5:
                        return "CgkIyOWFkJ0OEAIQEw";
                    case 6:
                        return "CgkIyOWFkJ0OEAIQFA";
                    case 7:
                        return "CgkIyOWFkJ0OEAIQFQ";
                    case 8:
                        return "CgkIyOWFkJ0OEAIQFg";
                    case 9:
                        return "CgkIyOWFkJ0OEAIQFw";
                    case 10:
                        return "CgkIyOWFkJ0OEAIQGA";
                    case 11:
                        return "CgkIyOWFkJ0OEAIQGQ";
                    case 12:
                        return null;
                    default:
                        return null;
                }
           case 2:
                switch (level){
                    case 1:
                        return "CgkIyOWFkJ0OEAIQGg";
                    case 2:
                        return "CgkIyOWFkJ0OEAIQGw";
                    case 3:
                        return "CgkIyOWFkJ0OEAIQHA";
                    case 4:
                        return "CgkIyOWFkJ0OEAIQHQ";
                    case 5:
                        return "CgkIyOWFkJ0OEAIQHg";
                    case 6:
                        return "CgkIyOWFkJ0OEAIQHw";
                    case 7:
                        return "CgkIyOWFkJ0OEAIQIA";
                    case 8:
                        return "CgkIyOWFkJ0OEAIQIQ";
                    case 9:
                        return "CgkIyOWFkJ0OEAIQIg";
                    case 10:
                        return "CgkIyOWFkJ0OEAIQIw";
                    case 11:
                        return "CgkIyOWFkJ0OEAIQJA";
                    case 12:
                        return null;
                    default:
                        return null;
                }
            case 3:
                switch (level){
                    case 1:
                        return "CgkIyOWFkJ0OEAIQJQ";
                    case 2:
                        return "CgkIyOWFkJ0OEAIQJg";
                    case 3:
                        return "CgkIyOWFkJ0OEAIQJw";
                    case 4:
                        return "CgkIyOWFkJ0OEAIQKA";
                    case 5:
                        return "CgkIyOWFkJ0OEAIQKQ";
                    case 6:
                        return "CgkIyOWFkJ0OEAIQKg";
                    case 7:
                        return "CgkIyOWFkJ0OEAIQKw";
                    case 8:
                        return "CgkIyOWFkJ0OEAIQLA";
                    case 9:
                        return "CgkIyOWFkJ0OEAIQLQ";
                    case 10:
                        return "CgkIyOWFkJ0OEAIQLg";
                    case 11:
                        return "CgkIyOWFkJ0OEAIQLw";
                    case 12:
                        return null;
                    default:
                        return null;
                }
            case 4:
                switch (level){
                    case 1:
                        return "CgkIyOWFkJ0OEAIQMA";
                    case 2:
                        return "CgkIyOWFkJ0OEAIQMQ";
                    case 3:
                        return "CgkIyOWFkJ0OEAIQMg";
                    case 4:
                        return "CgkIyOWFkJ0OEAIQMw";
                    case 5:
                        return "CgkIyOWFkJ0OEAIQNA";
                    case 6:
                        return "CgkIyOWFkJ0OEAIQNQ";
                    case 7:
                        return "CgkIyOWFkJ0OEAIQNg";
                    case 8:
                        return "CgkIyOWFkJ0OEAIQNw";
                    case 9:
                        return "CgkIyOWFkJ0OEAIQOA";
                    case 10:
                        return "CgkIyOWFkJ0OEAIQOQ";
                    case 11:
                        return "CgkIyOWFkJ0OEAIQOg";
                    case 12:
                        return null;
                    default:
                        return null;
                }
            case 5:
                switch (level){
                    case 1:
                        return "CgkIyOWFkJ0OEAIQOw";
                    case 2:
                        return "CgkIyOWFkJ0OEAIQPA";
                    case 3:
                        return "CgkIyOWFkJ0OEAIQPQ";
                    case 4:
                        return "CgkIyOWFkJ0OEAIQPg";
                    case 5:
                        return "CgkIyOWFkJ0OEAIQPw";
                    case 6:
                        return "CgkIyOWFkJ0OEAIQQA";
                    case 7:
                        return "CgkIyOWFkJ0OEAIQQQ";
                    case 8:
                        return "CgkIyOWFkJ0OEAIQQg";
                    case 9:
                        return "CgkIyOWFkJ0OEAIQQw";
                    case 10:
                        return "CgkIyOWFkJ0OEAIQRA";
                    case 11:
                        return "CgkIyOWFkJ0OEAIQRQ";
                    case 12:
                        return null;
                    default:
                        return null;
                }
            case 6:
                switch (level){
                    case 1:
                        return "CgkIyOWFkJ0OEAIQRg";
                    case 2:
                        return "CgkIyOWFkJ0OEAIQRw";
                    case 3:
                        return "CgkIyOWFkJ0OEAIQSA";
                    case 4:
                        return "CgkIyOWFkJ0OEAIQSQ";
                    case 5:
                        return "CgkIyOWFkJ0OEAIQSg";
                    case 6:
                        return "CgkIyOWFkJ0OEAIQSw";
                    case 7:
                        return "CgkIyOWFkJ0OEAIQTA";
                    case 8:
                        return "CgkIyOWFkJ0OEAIQTQ";
                    case 9:
                        return "CgkIyOWFkJ0OEAIQTg";
                    case 10:
                        return "CgkIyOWFkJ0OEAIQTw";
                    case 11:
                        return "CgkIyOWFkJ0OEAIQUA";
                    case 12:
                        return null;
                    default:
                        return null;
                }
            default:
                return null;
        }
    }
}
