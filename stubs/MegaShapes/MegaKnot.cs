// Stand-in for MegaShapes' MegaKnot: a spline point p with its in and out handle positions (in the shape's local space).
using System;
using UnityEngine;

[Serializable]
public class MegaKnot
{
    public Vector3 p;
    public Vector3 invec;
    public Vector3 outvec;
}
