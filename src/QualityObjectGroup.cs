/*
 * Applies the quality flags of each listed entry to its own target object, either by activating or
 * deactivating the object or by enabling or disabling its animators. The level is read from the
 * game options at Start and again on every option change.
 */
using UnityEngine;

/// <summary>
/// Class to manage quality command for each level or object in order to optimize weaker phones.
/// </summary>
public class QualityObjectGroup : MonoBehaviour
{

    /// <summary>
    /// Each entry is judged on its own, so one group can hold objects that switch at different
    /// quality levels.
    /// </summary>
    public QualityObj[] objects;

    [System.Serializable]
    public class QualityObj{
        public GameObject obj;
        public bool LowQuality;
        public bool MediumQuality;
        public bool HighQuality;
        public OptimisationType optimisationType;
    }

    public enum OptimisationType
    {
        ObjectActivation,
        CutAnimations
    }

    void Start()
    {

        // The group subscribes in Start, so it does nothing until it has first been enabled. After
        // that it keeps reacting to option changes even for targets it has deactivated.
        Options.OnOptionChange += UpdateQuality;
        UpdateQuality();

    }

    void OnDestroy()
    {
        Options.OnOptionChange -= UpdateQuality;
    }

    void UpdateQuality()
    {

        // When the game data or options are missing, no entry changes.
        if (GameData.instance == null || GameData.instance.options == null)
        {
            return;
        }

        for (int i = 0; i < objects.Length; i++)
        {
            bool isActive = false;

            // Levels 0, 1 and 2 map to the entry's Low, Medium and High flags, and any other level
            // turns the entry off.
            switch (GameData.instance.options.qualityLevel)
            {
                case 0: isActive = objects[i].LowQuality; break;
                case 1: isActive = objects[i].MediumQuality; break;
                case 2: isActive = objects[i].HighQuality; break;
                default: isActive = false; break;
            }

            if (objects[i].optimisationType == OptimisationType.ObjectActivation)
            {
                objects[i].obj.SetActive(isActive);
            }
            else if (objects[i].optimisationType == OptimisationType.CutAnimations)
            {
                ActivateAnimators(objects[i].obj,isActive);
            }
        }

    }

    void ActivateAnimators(GameObject o, bool isActive){

        // Passing true includes inactive children and any Animator on the target itself.
        Animator[] animators = o.GetComponentsInChildren<Animator>(true);

        foreach(Animator a in animators)
        {
            a.enabled = isActive;
        }

        if(o.GetComponent<Animator>() != null)
        {
            o.GetComponent<Animator>().enabled = isActive;
        }
    }
}
