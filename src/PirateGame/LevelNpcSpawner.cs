using System.Collections.Generic;
using DungeonArchitect;
using UnityEngine;

namespace PirateGame
{
    /// <summary>
    /// Places the current roll level's enemies at the dungeon's waypoints, each with the level's
    /// spawn probability, and removes the ones placed for the previous build.
    /// </summary>
    public class LevelNpcSpawner : MonoBehaviour
    {
        public Transform parentObject;

        private readonly List<GameObject> npcs = new List<GameObject>();

        public void OnPostDungeonBuild(Dungeon dungeon, DungeonModel model)
        {
            foreach (GameObject npc in npcs)
            {
                if (npc != null) DestroyImmediate(npc);
            }
            npcs.Clear();

            RollLevelData level = MiniGamesData.instance.currentRollLevel;
            if (level == null || level.ennemis == null || level.ennemis.Length == 0) return;

            var random = new System.Random((int)level.seed);
            foreach (Waypoint waypoint in FindObjectsOfType<Waypoint>())
            {
                if (random.NextDouble() >= level.SpawnProbability) continue;
                GameObject template = level.ennemis[random.Next(level.ennemis.Length)];
                npcs.Add(Instantiate(template, waypoint.transform.position, Quaternion.identity, parentObject));
            }
        }
    }
}
