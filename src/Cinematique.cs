/*
 * Sends a cutscene-start analytics event whenever the component is enabled, and a cutscene-skip
 * event from Skip, both only when cinematiqueName is non-empty.
 */
using UnityEngine;
using DG.Tweening;

public class Cinematique : MonoBehaviour {
    public string cinematiqueName;

    private void OnEnable()
    {
        if(!string.IsNullOrEmpty(cinematiqueName))
            UnityEngine.Analytics.AnalyticsEvent.CutsceneStart(cinematiqueName, null);
    }

    public void Skip()
    {
        if (!string.IsNullOrEmpty(cinematiqueName))
            UnityEngine.Analytics.AnalyticsEvent.CutsceneSkip(cinematiqueName, null);
    }
}
