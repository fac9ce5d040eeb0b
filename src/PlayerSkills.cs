/*
 * Skill levels without the Serializable attribute; health starts at 3, the rest at 1.
 */
using UnityEngine;

public class PlayerSkills
{
    public int speedLevel = 1;
    public int jumpHeightLevel = 1;
    public int healthLevel = 3;
    public int powerLevel = 1;
}
