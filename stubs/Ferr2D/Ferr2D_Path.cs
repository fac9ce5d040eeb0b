// Stand-in for Ferr2D's Ferr2D_Path: the path's vertices in its object's local space, raw or smoothed.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Ferr2D_Path : MonoBehaviour
{
    public List<Vector2> pathVerts = new List<Vector2>();

    public List<Vector2> GetVertsRaw()
    {
        return new List<Vector2>(pathVerts);
    }

    // A Catmull-Rom curve through the vertices, each segment cut into pieces no longer than splitDistance.
    public List<Vector2> GetVertsSmoothed(float splitDistance, bool closed, bool removeDuplicate)
    {
        int count = pathVerts.Count;
        if (count < 3) return GetVertsRaw();
        var result = new List<Vector2>();
        int segments = closed ? count : count - 1;
        for (int i = 0; i < segments; i++)
        {
            Vector2 p0 = Vert(i - 1, closed), p1 = Vert(i, closed), p2 = Vert(i + 1, closed), p3 = Vert(i + 2, closed);
            int pieces = splitDistance > 0f ? Math.Max(1, (int)Math.Ceiling(Vector2.Distance(p1, p2) / splitDistance)) : 1;
            for (int s = 0; s < pieces; s++)
            {
                float t = s / (float)pieces, t2 = t * t, t3 = t2 * t;
                result.Add(0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3));
            }
        }
        if (!closed || !removeDuplicate) result.Add(closed ? pathVerts[0] : pathVerts[count - 1]);
        return result;
    }

    Vector2 Vert(int i, bool closed)
    {
        int count = pathVerts.Count;
        return pathVerts[closed ? ((i % count) + count) % count : Math.Max(0, Math.Min(count - 1, i))];
    }
}
