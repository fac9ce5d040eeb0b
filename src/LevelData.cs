/*
 * Level holds a level's fixed definition: its scene, world and level numbers, status flags, and
 * time, coin and enemy thresholds. LevelSaveData holds a player's progress on one level, such as
 * unlock state, best time, medals, collected items and neighbouring level names.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Level
{
    [Header("Level Definition")]
    public string sceneName;
    public int worldNb;
    public int levelNumber;
    public bool defaultUnlock;
    public bool boss;
    public bool wip = false;
    public bool comingSoon = true;
    /// <summary>
    /// Default medal times step down from bronze at 200 to gold at 100.
    /// </summary>
    public int bronzeTime = 200;
    public int silverTime = 150;
    public int goldTime = 100;
    public int minCoins = 100;
    public int minEnnemies = 20;
}

[System.Serializable]
public class LevelSaveData
{
    public bool unlocked;
    public bool finished;
    public bool bought;
    public bool firstTimeUnlock;
    public bool boss;
    public bool firstOfWorld;
    public float bestTime;
    public bool bronze;
    public bool silver;
    public bool gold;
    public bool bigPiece1;
    public bool bigPiece2;
    public bool bigPiece3;
    public int collectedCoins;
    public int collectedGems;
    public int ennemiesKilled;
    public int starCount;
    public bool GoldenCoin;
    public bool GoldenNano;
    public bool GoldenStage;

    [Header("v1")]
    public string levelName = string.Empty;
    /// <summary>
    /// Strings and lists here start empty rather than null, so a new instance can be read or
    /// appended to without a check.
    /// </summary>
    public List<string> helperFriends = new List<string>();
    public List<string> askedHelperFriends = new List<string>();
    public string previousLevel = string.Empty;
    public string nextLevel = string.Empty;
}
