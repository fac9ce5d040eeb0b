/*
 * Serializable record of a character name with health, speed and jump levels.
 */
using UnityEngine;

[System.Serializable]
public class PlayerDefinition
{
    public string characterName;
    public int HealthLevel;
    public int SpeedLevel;
    public int JumpHeightLevel;
}
