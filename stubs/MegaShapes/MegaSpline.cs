// Stand-in for MegaShapes' MegaSpline: cubic Bezier segments between knots, arc-length interpolation through a length table.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MegaSpline
{
    public List<MegaKnot> knots = new List<MegaKnot>();
    public bool closed;
    public int subdivs = 4;
    public float length;

    [NonSerialized] float[] table;
    [NonSerialized] int tableKnots, tableSteps;
    [NonSerialized] bool tableClosed;

    int Segments { get { return knots.Count < 2 ? 0 : closed ? knots.Count : knots.Count - 1; } }

    internal float CalcLength()
    {
        int segments = Segments, steps = Math.Max(1, subdivs);
        table = new float[segments * steps + 1];
        tableKnots = knots.Count;
        tableSteps = steps;
        tableClosed = closed;
        Vector3 last = knots.Count > 0 ? knots[0].p : Vector3.zero;
        for (int s = 0; s < segments; s++)
            for (int i = 1; i <= steps; i++)
            {
                Vector3 next = Bezier(s, i / (float)steps);
                table[s * steps + i] = table[s * steps + i - 1] + (next - last).magnitude;
                last = next;
            }
        length = table[table.Length - 1];
        return length;
    }

    // alpha runs 0..1 over the whole spline: by arc length when type is true, else evenly per segment; k is the segment used.
    public Vector3 Interpolate(float alpha, bool type, ref int k)
    {
        if (knots.Count == 0) return Vector3.zero;
        int segments = Segments;
        if (segments == 0)
        {
            k = 0;
            return knots[0].p;
        }
        alpha = closed ? Mathf.Repeat(alpha, 1f) : Mathf.Clamp01(alpha);
        if (!type)
        {
            float f = alpha * segments;
            k = Math.Min((int)f, segments - 1);
            return Bezier(k, f - k);
        }
        if (table == null || tableKnots != knots.Count || tableSteps != Math.Max(1, subdivs) || tableClosed != closed) CalcLength();
        float d = alpha * length;
        int lo = 0, hi = table.Length - 1;
        while (hi - lo > 1)
        {
            int mid = (lo + hi) / 2;
            if (table[mid] <= d) lo = mid;
            else hi = mid;
        }
        float span = table[hi] - table[lo];
        float step = lo + (span > 0f ? (d - table[lo]) / span : 0f);
        k = Math.Min(lo / tableSteps, segments - 1);
        return Bezier(k, step / tableSteps - k);
    }

    Vector3 Bezier(int segment, float t)
    {
        MegaKnot a = knots[segment], b = knots[(segment + 1) % knots.Count];
        float u = 1f - t;
        return a.p * (u * u * u) + a.outvec * (3f * u * u * t) + b.invec * (3f * u * t * t) + b.p * (t * t * t);
    }
}
