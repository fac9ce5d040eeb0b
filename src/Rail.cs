/*
 * Builds a rail from a MegaShape spline. A loft instantiated from the prefab gives the visible
 * mesh, and a 2D edge collider is sampled along the spline. Awake finds any missing references
 * among the children, then CreateLoft replaces the loft and regenerates, and GenerateRail runs
 * once more. GenerateRail cuts the collider where the last whole loft piece ends, so the collider
 * and the mesh end together. Update measures how fast the path-following dummy moves.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent (typeof(EdgeCollider2D))]

//to use this script, you will need to move all the rails childs to two child gameobjects for Line and Loft
public class Rail : MonoBehaviour
{

    public GameObject railLoftPrefab;
    public MegaShape line;
    public MegaPathFollow dummy;
    public Vector2 dummySpeed;
    public MegaShapeLoft loft;
    public EdgeCollider2D col;
    public float railLength;

    /// <summary>
    /// The dummy's world position in the previous frame, used to work out its speed.
    /// </summary>
    Vector3 lastPos;

    List<Vector2> colPoints = new List<Vector2>();

    void Awake()
    {

        if (!line)
        {
            line = GetComponentInChildren<MegaShape>();
        }
        if (!dummy)
        {
            dummy = GetComponentInChildren<MegaPathFollow>();
        }
        if (!loft)
        {
            loft = GetComponentInChildren<MegaShapeLoft>();
        }

        CreateLoft();
        GenerateRail();
    }

    void Update()
    {
        if (dummy)
        {
            if (Time.deltaTime > 0) {
                // The result is in world units per second. The step is skipped when deltaTime is
                // zero, such as while paused, to avoid dividing by zero.
                dummySpeed = (dummy.transform.position - lastPos) / Time.deltaTime;
            }
            lastPos = dummy.transform.position;
        }
    }

    public void DestroyLoft(){
        if(loft != null){
            DestroyImmediate(loft.gameObject);
        }
    }

    public void CreateLoft(){

        if (loft != null && railLoftPrefab != null) {//if loft already exists and the prefab replaces it, destroy it
            DestroyLoft();
        }

        if (railLoftPrefab != null) {
            // The new loft is created as a sibling under the same parent, and its first layer is
            // pointed at this spline.
            loft = Instantiate(railLoftPrefab, transform.parent).GetComponent<MegaShapeLoft>();
            loft.Layers[0].layerPath = line;
            GenerateRail();
        }
        else {
            // Without a prefab, any existing loft is kept and only an error is logged.
            Debug.LogError("Loft null", gameObject);
        }
    }

    //Hardcore maths to generate dynamic rail
    public void GenerateRail() {

        //prevent reset of line to -1 -1
        int seg = -1;
        int startSeg = -1;

        line.splines[0].subdivs = 10;
        line.stepdist = 5;

        // The length of one loft piece is the full width of its mesh bounds, which is the x extent
        // doubled.
        float loftLength = loft.GetComponent<MegaLoftLayerCloneSplineSimple>().mainObj.bounds.extents.x*2;
        loft.GetComponent<MegaLoftLayerCloneSplineSimple>().Gap = 0;

        railLength = line.CalcLength(0);

        // This is the fraction of the spline covered by whole loft pieces. If the rail length and
        // the spline length are both 23 and a piece is 5, the remainder is 3, giving (23 - 3) / 23
        // ≈ 0.87.
        float percentLoftSizeDivide = (railLength - Mathf.Repeat(line.splines[0].length, loftLength)) / line.splines[0].length;



        Vector3 lastPos = transform.position + line.splines[0].Interpolate(percentLoftSizeDivide, line.normalizedInterp, ref seg);

        loft.rebuild = true;
        loft.realtime = false;




        //Collider
        col = GetComponent<EdgeCollider2D>();
        colPoints = new List<Vector2>();

        // The collider is reset to two points first, with a 0.5 edge radius and a small downward
        // offset.
        col.points = new Vector2[2];
        col.edgeRadius = 0.5f;
        col.offset = new Vector2(0, -0.2f);

       
        // A spline with one knot or none keeps the two-point reset collider.
        if (line.splines[0].knots.Count > 1) {
            //the higher this is the better the collider will be but also generate more collider points
            float granularity = line.stepdist * 0.1f;//1/10

            if (granularity < 0.01f) {
                granularity = 0.01f;
            }

            // This caps the collider at about 500 segments. For example, a length of 1000 gives a
            // spacing of 2.
            if (line.splines[0].length / granularity > 500) {
                granularity = line.splines[0].length / 500;
            }

            // For any positive length this equals granularity, since it is length / (length /
            // granularity).
            float colStepDist = line.splines[0].length / (line.splines[0].length / granularity);

            if (colStepDist > line.splines[0].length) {
                colStepDist = line.splines[0].length;
            }

            Vector3 colStartPos = line.splines[0].Interpolate(0, line.normalizedInterp, ref startSeg);
            colPoints.Add(colStartPos);

            bool hasReachMax = false;

            // Points are sampled every colStepDist. The first sample beyond the loft fraction is
            // clamped to that fraction and ends the loop. For a length of 23 with 0.5 steps, the
            // last point lands at 0.87, about 20 units along.
            for (float f = colStepDist; f < line.splines[0].length; f += colStepDist)
            {

                float p = f / line.splines[0].length;
                if(p > percentLoftSizeDivide)
                {
                    hasReachMax = true;
                    p = percentLoftSizeDivide;
                }

                Vector3 nextPoint = line.splines[0].Interpolate(p, line.normalizedInterp, ref seg);
                colPoints.Add(nextPoint);

                if (hasReachMax)
                {
                    break;
                }

            }

            col.points = colPoints.ToArray();
        }
    }
}
