/*
 * Serializable play statistics: integers count events such as coins, jumps and deaths, and floats
 * total distances and times.
 */
using System;

[Serializable]
public class GameStats
{
	public int collectedCoins;
	public int collectedBigCoins;
	public int collectedGems;
	public int jumpCount;
	public int wallJumpCount;
	public int trampolineJumpCount;
	public int EnnemyKillCount;
	public int deathCount;
	public int medalCount;
	public float runDistance;
	public float swimDistance;
	public float airDistance;
	public float jetPackDistance;
	public float playTime;
	public float maxLevelTime;
}
