/*
 * A panel that pauses the object tagged LevelMusic each time it is enabled. Its button handlers
 * open a YouTube video by id through Application.OpenURL. They also show achievements or
 * leaderboards when AchievementsAndLeaderboards.Instance exists.
 */
using UnityEngine;

public class TikiBar : MonoBehaviour {

    private GameObject levelMusic;

    private bool loadingVideo = false;


    void OnEnable()
    {
        levelMusic = GameObject.FindGameObjectWithTag("LevelMusic");
        // The lookup is repeated on each enable; if no tagged object is found, nothing is paused.
        if (levelMusic)
        {
            levelMusic.GetComponent<AudioSource>().Pause();
        }
    }

    void OnDisable()
    {
        
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
       
    }

    public void PlayVideo(string id)
    {
        OpenYoutube(id);
    }

    public void ShowAchievements()
    {
        if (AchievementsAndLeaderboards.Instance)
        {
            AchievementsAndLeaderboards.Instance.ShowAchievements();
        }
    }

    public void ShowLeaderBoards()
    {
        if (AchievementsAndLeaderboards.Instance)
        {
            AchievementsAndLeaderboards.Instance.ShowAllLeaderBoards();
        }
    }

    void OpenYoutube(string id)
    {
        Application.OpenURL("http://www.youtube.com/watch?v=" + id + "&autoplay=1");
    }
}
