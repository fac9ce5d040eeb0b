/*
 * Serializable pairing of a hat prefab with its name, which defaults empty.
 */
using System;
using UnityEngine;

[Serializable]
public class Hat
{
    public GameObject hatPrefab;
    public string hatName = string.Empty;
}
