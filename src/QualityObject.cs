/*
 * Turns this object, or only its animators, on or off according to the current quality level in
 * the game options. It applies the setting once in Awake and again whenever the options change.
 */
using UnityEngine;

/// <summary>
/// Class to manage quality command for each level or object in order to optimize weaker phones.
/// </summary>
public class QualityObject : MonoBehaviour
{

    public bool LowQuality;
    public bool MediumQuality;
    public bool HighQuality;
    public OptimisationType optimisationType;

    public enum OptimisationType
    {
        ObjectActivation,
        CutAnimations
    }

    void Awake()
    {
        // The object subscribes in Awake, so it stays subscribed while deactivated and can be
        // switched back on by a later option change.
        Options.OnOptionChange += UpdateQuality;
        UpdateQuality();
    }

    void OnDestroy()
    {
        Options.OnOptionChange -= UpdateQuality;
    }


    void UpdateQuality()
    {

        // If the game data or options are not ready yet, the object keeps its current state.
        if (GameData.instance == null || GameData.instance.options == null)
        {
            return;
        }

        bool isActive = false;

        // Levels 0, 1 and 2 pick the matching flag, and any other level turns the object off.
        switch (GameData.instance.options.qualityLevel)
        {
            case 0: isActive = LowQuality; break;
            case 1: isActive = MediumQuality; break;
            case 2: isActive = HighQuality; break;
            default: isActive = false; break;
        }

        if (optimisationType == OptimisationType.ObjectActivation)
        {
            gameObject.SetActive(isActive);
        }
        else if (optimisationType == OptimisationType.CutAnimations)
        {
            ActivateAnimators(isActive);
        }
        

    }

    void ActivateAnimators(bool isActive){
        // Passing true also collects animators on inactive children, along with any Animator on
        // this object itself.
        Animator[] animators = GetComponentsInChildren<Animator>(true);

        foreach(Animator a in animators)
        {
            a.enabled = isActive;
        }

        if(GetComponent<Animator>() != null)
        {
            GetComponent<Animator>().enabled = isActive;
        }


    }

}
