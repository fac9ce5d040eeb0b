/*
 * Makes a map object respond to clicks by playing one effect chosen by typeAnim: a brief Clicked
 * pulse on an Animator, a DOTweenAnimation played by id or in full, or a DOTweenPath. Start links
 * pointer clicks to Activate, and desactiverClic and activerClic switch that response off and on.
 */
using UnityEngine;
using DG.Tweening;

public class WorldMapTrig : MonoBehaviour {
    public enum type { anim, dotweenpath, dotweenanim };

    public type typeAnim;
    public Animator anim;
    public DOTweenAnimation dotweenAnim;
    public DOTweenPath dotweenPath;

    private static readonly int state_Clicked = Animator.StringToHash("Clicked");

    public string dotweenId;

    UnityEngine.EventSystems.EventTrigger trig;
    bool clickActif = true;

    void Start()
    {
        // If an EventTrigger already exists, none is added, so Activate runs only if that trigger
        // calls it.
        if (gameObject.GetComponent<UnityEngine.EventSystems.EventTrigger>() == null)
        { 
            trig = gameObject.AddComponent<UnityEngine.EventSystems.EventTrigger>();

            var pointDown = new UnityEngine.EventSystems.EventTrigger.Entry();
            pointDown.eventID = UnityEngine.EventSystems.EventTriggerType.PointerClick;
            pointDown.callback.AddListener((eventTrig) => { Activate(); });
            trig.triggers.Add(pointDown);
        }
    }

    void Update() {
    
    }

    public void Activate()
    {
        if (!clickActif) return;
        switch (typeAnim)
        {
            case type.anim:
                SetClickedOn();
                // Clicked stays true for 0.1 s before Invoke clears it by method name.
                Invoke("SetClickedOff", 0.1f);
                break;
            case type.dotweenanim:
                if (dotweenAnim != null)
                {
                    // An empty id plays every tween on the component; any other id plays only the
                    // matching ones.
                    if (dotweenId != string.Empty)
                    {
                        dotweenAnim.DOPlayById(dotweenId);
                    }
                    else
                    {
                        dotweenAnim.DOPlay();
                    }
                }
                break;
            case type.dotweenpath:
                if (dotweenPath != null)
                {
                    dotweenPath.DOPlay();
                }
                break;
        }
    }

    void SetClickedOn()
    {
        anim.SetBool(state_Clicked, true);
    }

    void SetClickedOff()
    {
        anim.SetBool(state_Clicked, false);
    }

    /// <summary>
    /// While clickActif is false, Activate plays nothing.
    /// </summary>
    public void activerClic()
    {
        clickActif = true;
    }

    public void desactiverClic() 
    {
        clickActif = false;
    }

    /// <summary>
    /// Changes which tweens a later dotweenanim Activate plays.
    /// </summary>
    public void SetId(string id)
    {
        dotweenId = id;
    }
}
