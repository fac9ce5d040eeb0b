// Stand-in for MegaShapes' MegaShape: a component holding splines in its local space.
using System.Collections.Generic;
using UnityEngine;

public class MegaShape : MonoBehaviour
{
    public List<MegaSpline> splines = new List<MegaSpline>();
    public float stepdist = 1f;
    public bool normalizedInterp = true;

    public float CalcLength(int curve)
    {
        return splines[curve].CalcLength();
    }

    public Vector3 InterpCurve3D(int curve, float alpha, bool type)
    {
        int k = -1;
        return splines[curve].Interpolate(alpha, type, ref k);
    }
}
