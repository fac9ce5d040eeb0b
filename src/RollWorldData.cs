/*
 * Serializable data for the rolling game: worlds holding levels, each level's dungeon generation,
 * time and difficulty settings, and the save lists read by MiniGamesData.GetRollLevelSave.
 */
using System.Collections.Generic;
using DungeonArchitect.Graphs;
using UnityEngine;
using UnityEngine.Serialization;

[System.Serializable]
public class RollWorldData
{
    public string worldName;
    public bool unlocked;
    public List<RollLevelData> levels = new List<RollLevelData>();
}

[System.Serializable]
public class RollLevelData
{
    /// <summary>
    /// worldNb and levelNb feed the button label and the in-game title, and MiniGamesData indexes
    /// rollWorlds by worldNb.
    /// </summary>
    [Header("Stage Infos")]
    public int worldNb;
    public int levelNb;
    public bool unlocked;

    [Header("Récompence")]
    public int winGems;
    public int winCogs;
    public GameObject coffre;
    public GameObject[] ennemis;

    /// <summary>
    /// seed, numCells, gridSize and the cell and room settings below are copied into
    /// GridDungeonConfig by GameController before each build.
    /// </summary>
    [Header("Dungeon Build")]
    public uint seed;
    public int numCells;
    public Vector3 gridSize;
    public List<Graph> listTheme;
    
    /// <summary>
    /// The default times decrease from bronze to gold, and all three appear as medal labels.
    /// </summary>
    [Header("Time")] 
    public int targetTime = 500;
    public int bronzeTime = 200;
    public int silverTime = 150;
    public int goldTime = 100;

    [Header("Difficulté")]
    [Range(0f, 1f)] public float TrapGround = 0.2f;
    [Range(0f, 1f)] public float BlowGround = 0.2f;
    [Range(0f, 1f)] public float CorridorObject = 0.5f;
    [Range(0f, 1f)] public float SpawnProbability = 0.25f;
    public int MinCellSize = 2;
    public int MaxCellSize = 3;
    public int RoomAreaThreshold = 8;
    public float RoomAspectDelta = 0.5f;
    public int InitialRoomRadius = 8;
    [Range(0f, 1f)] public float TapisCenter = 0.2f;
    [Range(0f, 1f)] public float TableCenter = 0.6f;
}

[System.Serializable]
public class RollLevelSave
{
    public float t;
    public bool u;
}
[System.Serializable]
public class RollWorldSave
{
    public List<RollLevelSave> levels;
}

[System.Serializable]
public class RollSaveData
{
    public List<RollWorldSave> worlds;
}
