// Stand-in for the InternetReachabilityVerifier plug-in component: the net is verified (the backend stand-in is local) unless a test sets another status; a change raises statusChangedDelegate.
using UnityEngine;

public class InternetReachabilityVerifier : MonoBehaviour
{
    public enum Status { Offline, NetVerified }

    public delegate void StatusChangedDelegate(Status newStatus);

    static Status current = Status.NetVerified;

    static InternetReachabilityVerifier()
    {
        Host.onReset += () =>
        {
            current = Status.NetVerified;
            Instance = null;
        };
    }

    public static InternetReachabilityVerifier Instance { get; private set; }

    [field: System.NonSerialized]
    public event StatusChangedDelegate statusChangedDelegate;

    public Status status { get { return current; } }

    /// <summary>Host-facing: sets the status; a change raises statusChangedDelegate on the live instance.</summary>
    internal static void SetStatus(Status newStatus)
    {
        if (newStatus == current) return;
        current = newStatus;
        Debug.Log("InternetReachabilityVerifier: " + newStatus);
        if (Instance && Instance.statusChangedDelegate != null) Instance.statusChangedDelegate(newStatus);
    }

    void Awake()
    {
        if (Instance && Instance != this)
        {
            Destroy(this);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void OnDestroy()
    {
        if (Instance == this) Instance = null;
    }
}
