/*
 * Keeps a life count, saved as JSON in PlayerPrefs, and refills it over time at one life per
 * minutesPerLife, up to maxLives. A single instance survives scene loads, and later copies destroy
 * themselves. Listeners hear of every change through OnLivesChanged.
 */
using System;
using System.Globalization;
using UnityEngine;

public class LivesManager : MonoBehaviour
{
    public static LivesManager instance;
    public static Action OnLivesChanged;

    public LifeData lives = new LifeData();
    public int maxLives = 5;
    public float minutesPerLife = 20f;

    const string timeFormat = "yyyy-MM-dd HH:mm:ss";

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

        if (PlayerPrefs.HasKey("Lives"))
            JsonUtility.FromJsonOverwrite(PlayerPrefs.GetString("Lives"), lives);
    }

    void Update()
    {
        if (lives.count >= maxLives)
            return;
        DateTime complete;
        // A missing or unparsable refill time grants a life at once.
        if (!DateTime.TryParseExact(lives.timeToComplete, timeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out complete))
            AddLives(1);
        else if (DateTime.Now >= complete)
            AddLives(1 + (int)((DateTime.Now - complete).TotalMinutes / minutesPerLife));
    }

    public void AddLives(int nb)
    {
        lives.count = Mathf.Clamp(lives.count + nb, 0, maxLives);
        // Every change, gain or loss, restarts the refill timer from now.
        lives.timeToComplete = DateTime.Now.AddMinutes(minutesPerLife).ToString(timeFormat);
        PlayerPrefs.SetString("Lives", JsonUtility.ToJson(lives));
        if (OnLivesChanged != null) OnLivesChanged();
    }
}
