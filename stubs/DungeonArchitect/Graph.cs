// Stand-in for DungeonArchitect.Graphs.Graph, a theme: which prefabs go on which marker.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DungeonArchitect.Graphs
{
    public class Graph : UnityEngine.Object
    {
        public List<ThemeProp> props = new List<ThemeProp>();
    }

    // Entries for one marker are tried in order; one placed with consumeOnAttach ends that marker's turn.
    [Serializable]
    public class ThemeProp
    {
        public string marker;
        public GameObject template;
        public float probability = 1f;
        public bool consumeOnAttach = true;
        public Matrix4x4 offset = Matrix4x4.identity;
        public TransformationRule transformRule;
    }
}
