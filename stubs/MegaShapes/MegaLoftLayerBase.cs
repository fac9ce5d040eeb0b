// Stand-in for MegaShapes' MegaLoftLayerBase: a loft layer component and the shape it follows.
using UnityEngine;

public class MegaLoftLayerBase : MonoBehaviour
{
    public MegaShape layerPath;
}
