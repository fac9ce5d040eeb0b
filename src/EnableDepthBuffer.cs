/*
 * Adds depth texture rendering to the attached camera once, at startup, when enable is set.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class EnableDepthBuffer : MonoBehaviour
{
    public bool enable = true;

    // Use this for initialization
    void Start()
    {
        Set();
    }

    private void Set()
    {
        if(enable)
            GetComponent<Camera>().depthTextureMode |= DepthTextureMode.Depth;
    }
}
