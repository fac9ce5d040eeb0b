// Stand-in for DigitalRuby.ThunderAndLightning.LightningBoltPrefabScript: nothing is drawn; each activation records a bolt from Source to Destination.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DigitalRuby.ThunderAndLightning
{
    public class LightningBoltPrefabScript : MonoBehaviour
    {
        public GameObject Source;
        public GameObject Destination;

        [NonSerialized] internal readonly List<(Vector3 from, Vector3 to)> bolts = new List<(Vector3 from, Vector3 to)>();

        void OnEnable()
        {
            Vector3 from = Source != null ? Source.transform.position : transform.position;
            Vector3 to = Destination != null ? Destination.transform.position : transform.position;
            bolts.Add((from, to));
        }
    }
}
