// Stand-in for MegaShapes' MegaShapeLoft: the loft's layers and rebuild flags (no mesh is made).
using UnityEngine;

public class MegaShapeLoft : MonoBehaviour
{
    public MegaLoftLayerBase[] Layers = new MegaLoftLayerBase[0];
    public bool rebuild = true;
    public bool realtime = true;
}
