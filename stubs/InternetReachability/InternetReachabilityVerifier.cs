// Stand-in for the InternetReachabilityVerifier plug-in component: it starts unverified and its check, answered once Start has yielded, verifies the net (the backend stand-in is local) unless a test has set a status; a change raises statusChangedDelegate.
using System.Collections;
using UnityEngine;

public class InternetReachabilityVerifier : MonoBehaviour
{
    public enum Status { Offline, NetVerified }

    public delegate void StatusChangedDelegate(Status newStatus);

    static Status current = Status.Offline;
    static bool set;

    static InternetReachabilityVerifier()
    {
        Host.onReset += () =>
        {
            current = Status.Offline;
            set = false;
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
        set = true;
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

    IEnumerator Start()
    {
        yield return null;
        if (!set) SetStatus(Status.NetVerified);
    }

    void OnDestroy()
    {
        if (Instance == this) Instance = null;
    }
}
