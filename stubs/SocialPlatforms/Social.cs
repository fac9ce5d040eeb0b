// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms (ISocialPlatform, ILocalUser): nobody is signed in; reports answer false and the native screens do nothing.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    internal class SignedOutUser : ILocalUser
    {
        readonly string platform;

        internal SignedOutUser(string platform) { this.platform = platform; }

        public bool authenticated { get { return false; } }

        /// <summary>
        /// Never signs in: authenticated stays false and the callback always gets false through
        /// Host.Later, whereas Unity's real platforms can authenticate a user.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            Debug.Log(platform + ": sign-in failed, no account on this machine");
            if (callback != null) Host.Later(() => callback(false));
        }
    }

    internal class SignedOutPlatform : ISocialPlatform
    {
        readonly string name;

        internal SignedOutPlatform(string name)
        {
            this.name = name;
            localUser = new SignedOutUser(name);
        }

        public ILocalUser localUser { get; }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback) { Refuse("ReportProgress " + achievementID + " " + progress, callback); }
        public void ReportScore(long score, string board, Action<bool> callback) { Refuse("ReportScore " + score + " " + board, callback); }
        public void ShowAchievementsUI() { Debug.Log(name + ": ShowAchievementsUI, not signed in"); }
        public void ShowLeaderboardUI() { Debug.Log(name + ": ShowLeaderboardUI, not signed in"); }

        /// <summary>
        /// Every report is refused with false, whereas a signed-in Unity platform can accept it.
        /// </summary>
        internal void Refuse(string call, Action<bool> callback)
        {
            Debug.Log(name + ": " + call + " refused, not signed in");
            if (callback != null) Host.Later(() => callback(false));
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static ISocialPlatform active;

        static Social() { Host.onReset += () => active = null; }

        public static ISocialPlatform Active
        {
            get { return active ?? (active = new SignedOutPlatform("Social")); }
            set { active = value; }
        }

        public static ILocalUser localUser { get { return Active.localUser; } }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
    }
}
