// Stand-in for MegaShapes' MegaLoftLayerCloneSplineSimple: a layer repeating a mesh along a spline; keeps the mesh and the gap.
using UnityEngine;

public class MegaLoftLayerCloneSplineSimple : MegaLoftLayerBase
{
    public Mesh mainObj;
    public float Gap;
}
