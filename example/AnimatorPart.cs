// The host's part of an animator controller (the engine stand-in keeps only parameters and states): the
// transitions on a trigger, a bool or the end of a state, and the animation events sent as a state ends.
using System.Collections.Generic;
using UnityEngine;

public class AnimatorPart : MonoBehaviour
{
    [System.Serializable]
    class Rule
    {
        public string from, to, trigger, boolName;
        public bool boolValue;
        public float after = -1f;
        public string[] events;
    }

    [SerializeField] List<Rule> rules = new List<Rule>();
    [SerializeField] Animator anim;
    string state;
    float enteredAt;

    /// <summary>Adds the part to the animator's object; entry is the state it starts in each time it is enabled.</summary>
    public static AnimatorPart On(Animator animator, string entry)
    {
        animator.Play(entry);
        AnimatorPart part = animator.gameObject.AddComponent<AnimatorPart>();
        part.anim = animator;
        return part;
    }

    /// <summary>From a state (null: any state) to another when the trigger is set.</summary>
    public AnimatorPart Trigger(string from, string trigger, string to)
    {
        rules.Add(new Rule { from = from, trigger = trigger, to = to });
        return this;
    }

    public AnimatorPart Bool(string from, string name, bool value, string to)
    {
        rules.Add(new Rule { from = from, boolName = name, boolValue = value, to = to });
        return this;
    }

    /// <summary>From a state to another after its length in unscaled seconds, sending the clip's animation events.</summary>
    public AnimatorPart After(string from, float seconds, string to, params string[] events)
    {
        rules.Add(new Rule { from = from, after = seconds, to = to, events = events });
        return this;
    }

    public AnimatorPart Behaviour(string state, StateMachineBehaviour behaviour)
    {
        anim.AddBehaviour(state, behaviour);
        return this;
    }

    void Update()
    {
        AnimatorStateInfo info = anim.GetCurrentAnimatorStateInfo(0);
        string now = null;
        foreach (Rule r in rules)
            if (r.from != null && info.IsName(r.from)) now = r.from;
            else if (info.IsName(r.to)) now = r.to;
        if (now == null) return;
        if (now != state)
        {
            state = now;
            enteredAt = Time.unscaledTime;
        }
        foreach (Rule r in rules)
        {
            if (r.from != null && r.from != state || r.from == null && r.to == state) continue;
            bool go = r.trigger != null ? anim.ConsumeTrigger(r.trigger)
                : r.boolName != null ? anim.GetBool(r.boolName) == r.boolValue
                : Time.unscaledTime - enteredAt >= r.after;
            if (!go) continue;
            if (r.events != null) foreach (string e in r.events) SendMessage(e, SendMessageOptions.DontRequireReceiver);
            anim.Play(r.to);
            state = r.to;
            enteredAt = Time.unscaledTime;
            return;
        }
    }
}
