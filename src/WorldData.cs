/*
 * Serializable world entry: name, number, unlock flag and a non-null list of levels.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class worldData
{
    public string worldName;
    public int worldNumber;
    public bool unlocked;
    public List<Level> Levels = new List<Level>();
}
