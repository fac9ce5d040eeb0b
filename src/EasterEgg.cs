/*
 * Tracks how many eggs a scene holds and how many were collected, in static counts shared by every
 * egg, and turns a press on an egg into a call to the EasterUI singleton. Each egg adds a
 * PointerDown entry to its own EventTrigger in Awake and adds one to the total in Start. Both
 * counts go back to zero whenever a scene loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class EasterEgg : MonoBehaviour {

    public static int _eggTotal = 0;

    public static int eggTotal
    {
        get
        {
            return _eggTotal;
        }
        set
        {
            _eggTotal = value;
        }
    }
    public static int collectedEggs = 0;

    void OnLevelLoaded(Scene s, LoadSceneMode m)
    {
        eggTotal = 0;
        collectedEggs = 0;
    }

    void Awake()
    {
        SceneManager.sceneLoaded += OnLevelLoaded;
        // subscribing to event
        EventTrigger.TriggerEvent trigger = new EventTrigger.TriggerEvent();
        trigger.AddListener((eventData) => { AddEgg(); });
        // This needs an EventTrigger component on the same object, and it needs EasterUI.instance
        // to be set before the first press.
        GetComponent<EventTrigger>().triggers.Add(new EventTrigger.Entry() { eventID = EventTriggerType.PointerDown, callback = trigger });

    }
    void OnDisable()
    {
        // unsubscribe from event
        SceneManager.sceneLoaded -= OnLevelLoaded;
    }

    private void Start()
    {
        // Each egg counts itself once, so after a scene with three eggs starts, eggTotal reads 3.
        eggTotal++;
    }

    public void UpdateEggCount()
    {
        _eggTotal = FindObjectsOfType<EasterEgg>().Length;
    }

    public void AddEgg()
    {
        collectedEggs++;
        EasterUI.instance.AddEgg(this);
    }

    void KillEgg()
    {
        Destroy(gameObject);
    }
}
