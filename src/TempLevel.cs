/*
 * Serializable health pair; current and maximum health both start at 2.
 */
using UnityEngine;

[System.Serializable]
public class TempLevel
{
    public int health = 2;
    public int maxHealth = 2;
}
