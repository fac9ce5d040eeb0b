// Stand-in for Unity Ads (UnityEngine.Advertisements): every placement is ready; Show calls back on the next frame with Finished unless a test set another result.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        /// <summary>Host-facing: the result the next Show answers with (then back to Finished).</summary>
        internal static ShowResult nextResult = ShowResult.Finished;
        /// <summary>Host-facing: the placements shown since the last reset, in order.</summary>
        internal static readonly List<string> shown = new List<string>();

        static Advertisement() { Host.onReset += Reset; }

        public static bool IsReady(string placementId) { return true; }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            ShowResult result = nextResult;
            nextResult = ShowResult.Finished;
            shown.Add(placementId);
            Debug.Log("Advertisement.Show " + placementId + ": " + result);
            if (showOptions != null && showOptions.resultCallback != null) Host.Later(() => showOptions.resultCallback(result));
        }

        static void Reset()
        {
            nextResult = ShowResult.Finished;
            shown.Clear();
        }
    }
}
