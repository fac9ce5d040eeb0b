/*
 * Clicks the attached Button from code when InternetReachabilityVerifier reports a status that
 * matches trigWhen. It subscribes to the verifier in Start and unsubscribes in OnDestroy. On a
 * disconnect trigger it also opens the world map's no-connection panel if a WorldMapUI instance
 * exists.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class ButtonConnectionTrigger : MonoBehaviour {

    public enum ConnectionState{ Connect, Disconnect }

    private Button b;
    public ConnectionState trigWhen = ConnectionState.Disconnect;

	// Use this for initialization
	void Start () {
        InternetReachabilityVerifier.Instance.statusChangedDelegate += netStatusChanged;
        b = GetComponent<Button>();
	}

    private void OnDestroy()
    {
		// Unsubscribing is skipped when Instance evaluates false.
		if (InternetReachabilityVerifier.Instance)
		{
			InternetReachabilityVerifier.Instance.statusChangedDelegate -= netStatusChanged;
		}
    }

    void netStatusChanged(InternetReachabilityVerifier.Status newStatus) {
        // b stays null when this object has no Button, and then every notification is ignored.
        if (b != null)
        {
            if (trigWhen == ConnectionState.Connect && newStatus == InternetReachabilityVerifier.Status.NetVerified)
                b.onClick.Invoke();
            // Any status other than NetVerified counts as disconnected, so each such notification
            // clicks again.
            if (trigWhen == ConnectionState.Disconnect && newStatus != InternetReachabilityVerifier.Status.NetVerified)
            {
                b.onClick.Invoke();
                if(WorldMapUI.Instance != null)
                    WorldMapUI.Instance.NoConnectionPanel.SetActive(true);
            }
        }
    }
}
