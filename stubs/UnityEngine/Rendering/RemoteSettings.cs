// Stand-in for UnityEngine.RemoteSettings: the values the remote-config service would send, set here by the host.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class RemoteSettings
    {
        static readonly Dictionary<string, string> strings = new Dictionary<string, string>();

        static RemoteSettings() { Host.onReset += strings.Clear; }

        public static string GetString(string key, string defaultValue = "") { return strings.TryGetValue(key, out string v) ? v : defaultValue; }

        /// <summary>Host: a value as the service would send it.</summary>
        public static void SetString(string key, string value) { strings[key] = value; }
    }
}
