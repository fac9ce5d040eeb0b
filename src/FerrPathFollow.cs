/*
 * Moves a dummy transform along the polyline of a Ferr2D path, raw or smoothed to match the
 * terrain. At Start the segments are stored with running start and end distances. MoveDummy turns
 * input into a normalized alpha in 0..1. Only while active does it find the segment holding alpha
 * times the total length and lerp the dummy there. The dummy is parented to the path, so it is
 * placed with localPosition in path vertex coordinates.
 */
using System.Collections.Generic;
using UnityEngine;

public class FerrPathFollow : MonoBehaviour
{
    public bool invert;
    public bool active;
    public float zOffset;
    [System.Serializable]
    public class NodeInfo
    {
        public Vector2 startPos;
        public Vector2 endPos;
        public Collider2D startCol;
        public Collider2D endCol;
        public float startValue;
        public float endValue;
        public float length;
    }
    [System.Serializable]
    public class PathInfo
    {
        public float TotalLength;
        public List<NodeInfo> nodes;
        public int currentNode;
        public float currentDist;

        public void SetCurrentNode(float alpha)
        {
            // The current node is checked first. Otherwise the list is scanned in order, so a
            // shared boundary goes to the earlier node. If no node matches, currentNode is left
            // unchanged.
            currentDist = alpha * TotalLength;
            if (nodes[currentNode].startValue <= currentDist && nodes[currentNode].endValue >= currentDist)
            {
                return;
            }

            for (int i = 0; i < nodes.Count; i++)
            {
                if (nodes[i].startValue <= currentDist && nodes[i].endValue >= currentDist)
                {
                    currentNode = i;
                    break;
                }
            }
        }
    }

    public PathInfo info;
    public Ferr2D_Path path;
    public Ferr2DT_PathTerrain terr;
    [Range(0, 1)]
    public float alpha;
    public Transform dummy;
    public Vector3 pos;
    public List<Vector2> vert;

    void Start()
    {
        active = false;
        if (path == null)
        {
            this.path = GetComponent<Ferr2D_Path>();
        }
        terr = path.GetComponent<Ferr2DT_PathTerrain>();

        if (dummy != null)
        {
            dummy.SetParent(path.transform);
        }
        SetPathInfo();
    }

    void SetPathInfo()
    {
        if (terr.smoothPath)
        {
            vert = path.GetVertsSmoothed(terr.splitDist, false, false);
        }
        else
        {
            vert = path.GetVertsRaw();
        }
        info.TotalLength = 0;
        // Nodes are appended to info.nodes without clearing it, so the list must exist and start
        // empty.
        for (int i = 0; i < vert.Count - 1; i++)
        {
            NodeInfo nodeInfo = new NodeInfo();
            nodeInfo.startValue = info.TotalLength;
            nodeInfo.startPos = vert[i];
            nodeInfo.endPos = vert[i + 1];
            nodeInfo.length = Vector2.Distance(nodeInfo.startPos, nodeInfo.endPos);
            nodeInfo.endValue = nodeInfo.startValue + nodeInfo.length;
            info.TotalLength += nodeInfo.length;
            info.nodes.Add(nodeInfo);
        }
    }

    public void SetDummyPosition()
    {
        // Fraction along the current segment: startValue 10, length 4 and currentDist 12 give a =
        // 0.5.
        float a = (info.currentDist - info.nodes[info.currentNode].startValue) / info.nodes[info.currentNode].length;
        Vector3 p = Vector3.Lerp(info.nodes[info.currentNode].startPos, info.nodes[info.currentNode].endPos, a);
        dummy.localPosition = p + Vector3.forward * zOffset;
    }

    public void MoveDummy(float amount, float speed)
    {
        // The step is divided by the total length to stay in alpha units: amount 1, speed 5,
        // deltaTime 0.02 and length 10 add 0.01. invert reverses the direction.
        float nextAlpha = alpha + (!invert ? 1 : -1) * amount * speed * Time.deltaTime / info.TotalLength;
        alpha = Mathf.Clamp01(nextAlpha);
        if (active)
        {
            info.SetCurrentNode(alpha);
            SetDummyPosition();
        }
    }
}
