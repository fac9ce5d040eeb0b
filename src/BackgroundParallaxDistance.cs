/*
 * Each LateUpdate, after all Update calls, moves every active background group by a share of the
 * camera's movement since the last frame, scaled by the group's depth. The camera position is
 * stored at the end so the next frame measures only new movement.
 */
using UnityEngine;
using Ez.Pooly;

public class BackgroundParallaxDistance : MonoBehaviour
{
    // exemple d'utilisation : speed 0.5 : le décor défile 2x moins vite
    public float parallaxScale;
    public float parallaxReductionFactor;
    public float smoothing;

    private Transform cam;
    private Vector3 previousCamPos;

    public Transform[] backgroundGroups;

    void Start()
    {
        cam = Camera.main.transform;
        // On mémorise la pos de la caméra
        if (cam != null)
            previousCamPos = cam.position;
    }

    void LateUpdate()
    {
        if (cam != null && backgroundGroups != null)
        {
            float parallaxX = (cam.position.x - previousCamPos.x) * parallaxScale;
            float parallaxY = (cam.position.y - previousCamPos.y) * parallaxScale;

            for (int i = 0; i < backgroundGroups.Length; i++)
            {
                if (backgroundGroups[i] != null && backgroundGroups[i].gameObject.activeInHierarchy)
                {
                    // With parallaxScale 0.5, parallaxReductionFactor 1 and z 10, a 2-unit camera
                    // move gives parallaxX 1 and a shift of 1 × (1 − 0.51) = 0.49. Larger z values
                    // push the factor toward 1.
                    float newX = backgroundGroups[i].position.x + parallaxX * (1 - 5.1f / backgroundGroups[i].position.z * parallaxReductionFactor);
                    float newY = backgroundGroups[i].position.y + parallaxY * (1 - 0.7f / backgroundGroups[i].position.z * parallaxReductionFactor);

                    backgroundGroups[i].position = new Vector3(newX, newY, backgroundGroups[i].position.z);
                }
            }


            previousCamPos = cam.position;
        }
    }
}
