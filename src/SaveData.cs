/*
 * Plain serializable record of player state with no behaviour of its own. firstSession starts
 * true, and the strings start empty rather than null, so a fresh instance needs no null checks.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveData
{
	public bool alreadyPlayed;
	public bool firstSession = true;
	public bool GamePremium;
	public bool AllLevels;

	public int cogs;
	public int gems;
	public int cogsToAdd;
	public int gemsToAdd;

	public string currentCharacter = "";
	public string currentHat = "";
	public string products = "";

	public List<LevelSaveData> levels = new List<LevelSaveData>();
	public List<string> dataToUpdate = new List<string>();
	public List<string> prodsToAdd = new List<string>();
}
