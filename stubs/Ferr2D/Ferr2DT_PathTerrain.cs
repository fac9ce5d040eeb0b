// Stand-in for Ferr2D's Ferr2DT_PathTerrain: the terrain settings callers read (no mesh or collider is made).
using UnityEngine;

public class Ferr2DT_PathTerrain : MonoBehaviour
{
    public float pixelsPerUnit = 32f;
    public Color vertexColor = Color.white;
    public bool smoothPath;
    public float splitDist = 1f;
}
