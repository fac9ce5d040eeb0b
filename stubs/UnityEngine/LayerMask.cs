// Stand-in for UnityEngine.LayerMask (a 32-bit set of physics layers, and the layer name table).
namespace UnityEngine
{
    public struct LayerMask
    {
        // Unity's built-in layers, then the project's; the core may fill in more names.
        internal static readonly string[] layerNames = new string[32];

        static LayerMask()
        {
            layerNames[0] = "Default";
            layerNames[1] = "TransparentFX";
            layerNames[2] = "Ignore Raycast";
            layerNames[3] = "";
            layerNames[4] = "Water";
            layerNames[5] = "UI";
            layerNames[8] = "ground";
            layerNames[9] = "player";
            layerNames[10] = "ennemys";
            layerNames[13] = "playerHurtZone";
            layerNames[17] = "oneWayCollider";
            layerNames[25] = "TrigZone";
        }

        int mask;

        public int value { get => mask; set => mask = value; }

        public static implicit operator int(LayerMask m) => m.mask;
        public static implicit operator LayerMask(int i) => new LayerMask { mask = i };

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            for (int i = 0; i < layerNames.Length; i++)
                if (layerNames[i] == layerName) return i;
            return -1;
        }

        /// <summary>
        /// A null array throws NullReferenceException at the loop in this stub, where Unity's
        /// GetMask throws ArgumentNullException.
        /// </summary>
        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1) m |= 1 << layer;
            }
            return m;
        }
    }
}
