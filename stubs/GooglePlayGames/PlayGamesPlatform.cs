// Stand-in for Google Play Games (GooglePlayGames, GooglePlayGames.BasicApi): activates as the Social platform; nobody is signed in, so reports answer false and screens answer NotAuthorized.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
    public enum UIStatus { NotAuthorized = -3 }

    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform instance;
        readonly SignedOutPlatform signedOut = new SignedOutPlatform("Google Play Games");

        static PlayGamesPlatform() { Host.onReset += () => { instance = null; DebugLogEnabled = false; }; }

        PlayGamesPlatform() { }

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get { return instance ?? (instance = new PlayGamesPlatform()); }
        }

        /// <summary>
        /// The configuration is ignored; the new instance behaves like any other one here.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            if (DebugLogEnabled) Debug.Log("Google Play Games: activated as the Social platform");
            return Instance;
        }

        public ILocalUser localUser { get { return signedOut.localUser; } }

        /// <summary>
        /// silent is ignored and sign-in never succeeds, because this platform always stays signed
        /// out.
        /// </summary>
        public void Authenticate(Action<bool> callback, bool silent) { localUser.Authenticate(callback); }
        public void ReportProgress(string achievementID, double progress, Action<bool> callback) { signedOut.ReportProgress(achievementID, progress, callback); }
        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback) { signedOut.Refuse("IncrementAchievement " + achievementID + " " + steps, callback); }
        public void ReportScore(long score, string board, Action<bool> callback) { signedOut.ReportScore(score, board, callback); }
        public void ShowAchievementsUI() { signedOut.ShowAchievementsUI(); }
        public void ShowLeaderboardUI() { signedOut.ShowLeaderboardUI(); }

        public void ShowLeaderboardUI(string leaderboardId, Action<UIStatus> callback)
        {
            Debug.Log("Google Play Games: ShowLeaderboardUI " + leaderboardId + ", not signed in");
            if (callback != null) Host.Later(() => callback(UIStatus.NotAuthorized));
        }
    }
}
