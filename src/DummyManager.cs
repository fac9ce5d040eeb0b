using System;
using UnityEngine;

/// <summary>
/// Sits on a trigger collider and passes its trigger callbacks on to the subscribers, which filter
/// the other collider themselves.
/// </summary>
public class DummyManager : MonoBehaviour
{
    public event Action<Collider2D> onTriggerEnterEvent;
    public event Action<Collider2D> onTriggerStayEvent;
    public event Action<Collider2D> onTriggerExitEvent;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (onTriggerEnterEvent != null)
        {
            onTriggerEnterEvent(other);
        }
    }

    void OnTriggerStay2D(Collider2D other)
    {
        if (onTriggerStayEvent != null)
        {
            onTriggerStayEvent(other);
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (onTriggerExitEvent != null)
        {
            onTriggerExitEvent(other);
        }
    }
}
