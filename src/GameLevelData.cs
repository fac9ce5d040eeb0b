/*
 * Serializable container for the list of worlds, each holding its levels.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GameLevelData
{
    public List<worldData> worlds;
}
