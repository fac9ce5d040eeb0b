// Stand-in for UnityEngine.Application: the platform (Android, the game's target), data folders, URLs and quitting.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, WSAPlayerX86 = 18, WSAPlayerX64 = 19, WSAPlayerARM = 20, tvOS = 31 }

    public enum SystemLanguage { English = 10, French = 14, Unknown = 42 }

    public static class Application
    {
        public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.Android;
        public static SystemLanguage systemLanguage { get; internal set; } = SystemLanguage.English;
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate = -1;
        /// <summary>
        /// Fixed values here; Unity reads both from the player settings.
        /// </summary>
        public static string version { get { return "1.0"; } }
        public static string identifier { get { return "com.example.pirategame"; } }
        internal static readonly List<string> openedUrls = new List<string>();
        internal static bool quitRequested;

        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("PIRATEGAME_DATA");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Path.GetTempPath(), "PirateGame");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        public static string dataPath { get { return AppContext.BaseDirectory; } }

        /// <summary>
        /// OpenURL only records and logs the URL, and Quit only sets quitRequested; Unity opens the
        /// URL and closes the player.
        /// </summary>
        public static void OpenURL(string url)
        {
            openedUrls.Add(url);
            Debug.Log("OpenURL " + url);
        }
        public static void Quit()
        {
            quitRequested = true;
            Debug.Log("Application.Quit");
        }

        internal static void Reset()
        {
            platform = RuntimePlatform.Android;
            systemLanguage = SystemLanguage.English;
            targetFrameRate = -1;
            openedUrls.Clear();
            quitRequested = false;
        }
    }
}
