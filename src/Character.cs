/*
 * Serializable record grouping a character's display name, identifier string, icon and three
 * prefabs.
 */
using System;
using UnityEngine;

[Serializable]
public class Character
{
    public string displayName;
    public string charName = "char_maxim";
    public GameObject prefab;
    public int characterNumber;
    public Sprite icon;
    public GameObject rollBallPrefab;
    
    public GameObject worldmapPrefab;
}
