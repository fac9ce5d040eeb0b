// Stand-in for MegaShapes' MegaPathFollow: moves its object along a shape's spline at speed units per second, each frame.
using UnityEngine;

public class MegaPathFollow : MonoBehaviour
{
    public MegaShape path;
    public int curve;
    public float speed;
    public float distance;
    public bool loop = true;

    void Update()
    {
        if (path == null || curve < 0 || curve >= path.splines.Count) return;
        MegaSpline spline = path.splines[curve];
        float length = path.CalcLength(curve);
        if (length <= 0f) return;
        distance += speed * Time.deltaTime;
        distance = loop || spline.closed ? Mathf.Repeat(distance, length) : Mathf.Clamp(distance, 0f, length);
        transform.position = path.transform.TransformPoint(path.InterpCurve3D(curve, distance / length, true));
    }
}
