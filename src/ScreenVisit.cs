/*
 * Reports an Analytics screen visit for screenName on every enable; a null or empty name sends
 * nothing.
 */
using UnityEngine;
using UnityEngine.Analytics;

public class ScreenVisit : MonoBehaviour {

    public string screenName;

	
	void OnEnable()
    {
        if (!string.IsNullOrEmpty(screenName))
        {
            AnalyticsEvent.ScreenVisit(screenName);
        }
    }

    // Update is called once per frame
	void Update ()
    {
	
	}
}
