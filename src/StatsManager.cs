/*
 * Persistent singleton holding game stats. It loads them from the PlayerPrefs key "Stats" in Awake
 * and writes them back only when SaveStats is called. It also keeps an ad cooldown timer.
 */
using UnityEngine;

public class StatsManager : MonoBehaviour
{
    public static StatsManager instance;

    public GameStats stats = new GameStats();
    public bool goodGame;
    public float adCooldown = 180f;
    float lastAdTime;

    public bool CanShowAd
    {
        // Uses unscaled real time, so timeScale 0 doesn't stall it; with the default 180, an ad is
        // allowed 180 seconds after the last ResetAdTimer.
        get { return Time.realtimeSinceStartup - lastAdTime >= adCooldown; }
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);

        if (PlayerPrefs.HasKey("Stats"))
            JsonUtility.FromJsonOverwrite(PlayerPrefs.GetString("Stats"), stats);
        ResetAdTimer();
    }

    public void ResetAdTimer()
    {
        lastAdTime = Time.realtimeSinceStartup;
    }

    public void SaveStats()
    {
        PlayerPrefs.SetString("Stats", JsonUtility.ToJson(stats));
    }
}
