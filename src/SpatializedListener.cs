/*
 * Keeps this object's transform in a shared static list, without duplicates, while it exists, so
 * that sound sources can measure their distance to listeners.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpatializedListener : MonoBehaviour {

    public static List<Transform> listeners = new List<Transform>();

    void Awake()
    {
        if (!listeners.Contains(transform))
        {
            listeners.Add(transform);
        }

    }

    void OnDestroy()
    {
        if (listeners.Contains(transform))
        {
            listeners.Remove(transform);
        }
    }
}
