/*
 * Scatters sprites or copies of prefabs along the vertices of a Ferr2D path on the same
 * GameObject, putting them in a sibling container that is emptied and refilled on each call to
 * Generate. For each segment between consecutive vertices, a distance cursor walks from the
 * segment start. At each step an item is measured, then placed only if a random roll beats
 * emptyRatio and the item fits in the remaining length. Placed items take the terrain's vertex
 * color and its renderer's sorting layer and order. lastIndex persists across segments and calls,
 * so the same item is not repeated back to back.
 */
using System.Collections.Generic;
using UnityEngine;

[DisallowMultipleComponent]
public class FerrObjectGenerator : MonoBehaviour
{
    public enum SpriteObject
    {
        Sprite,
        Prefab
    }

    public SpriteObject spriteOrPrefab;
    Ferr2DT_PathTerrain terrain;
    Ferr2D_Path path;
    public List<Sprite> sprites;
    public List<GameObject> objects;
    public Transform container;
    float pixelPerUnits;
    public float spacingMin = 5f;
    public float spacingMax = 5f;
    public float sizeMultiplierMax;
    public float yOffset;
    public float emptyRatio = 0.25f;
    public float sizeMultiplier = 1f;

    public bool autoDeactivate = true;

    int lastIndex;

    public void Generate()
    {
        // The selected list must hold at least one item; otherwise nothing is cleared or
        // generated.
        if ((spriteOrPrefab == SpriteObject.Sprite && sprites.Count == 0) || spriteOrPrefab == SpriteObject.Prefab && objects.Count == 0)
        {
            return;
        }

        terrain = GetComponent<Ferr2DT_PathTerrain>();
        path = GetComponent<Ferr2D_Path>();
        if (path == null || terrain == null)
        {
            Debug.LogError("Needs Ferr2d terrain");
            return;
        }

        // A new container is made when none is set or the current one is not a sibling under the
        // same parent.
        if (container == null || container.parent != transform.parent)
        {
            container = new GameObject(gameObject.name + "Objects").transform;
            container.SetParent(transform.parent);
            container.localScale = Vector3.one;
            container.position = transform.position;
        }

        // Quality settings are copied only while the container has no QualityObject, so later
        // calls keep the container's own values.
        if (GetComponent<QualityObject>() != null && container.GetComponent<QualityObject>() == null)
        {
            QualityObject qualityObject = container.gameObject.AddComponent<QualityObject>();
            qualityObject.LowQuality = GetComponent<QualityObject>().LowQuality;
            qualityObject.MediumQuality = GetComponent<QualityObject>().MediumQuality;
            qualityObject.HighQuality = GetComponent<QualityObject>().HighQuality;
            qualityObject.optimisationType = GetComponent<QualityObject>().optimisationType;
        }
        pixelPerUnits = terrain.pixelsPerUnit;
        container.position = terrain.transform.position;
        // DestroyImmediate removes each child at once, so child 0 is always the next remaining one
        // and the loop ends when childCount reaches zero.
        while (container.childCount > 0)
        {
            DestroyImmediate(container.GetChild(0).gameObject);
        }
        for (int j = 0; j < path.pathVerts.Count - 1; j++)
        {
            float distance = 0;

            // Vertices are in local units, so the segment length is scaled by the container's x
            // scale: vertices (0,0) and (4,0) at scale 2 give totalDist 8.
            float totalDist = Vector2.Distance(path.pathVerts[j], path.pathVerts[j + 1]) * container.transform.lossyScale.x;
            Vector2 delta = (path.pathVerts[j + 1] - path.pathVerts[j]).normalized;

            for (int i = 0; distance < totalDist;)
            {
                if (spriteOrPrefab == SpriteObject.Sprite && sprites.Count > 1)
                {
                    // The index is rerolled only while it equals lastIndex; if i already differs,
                    // it is kept without rolling. With lastIndex 2, the starting i of 0 is used as
                    // is.
                    while (i == lastIndex)
                    {
                        i = Random.Range(0, sprites.Count);
                    }
                }
                if (spriteOrPrefab == SpriteObject.Prefab && objects.Count > 1)
                {
                    while (i == lastIndex)
                    {
                        i = Random.Range(0, objects.Count);
                    }
                }
                float size = 0;
                if (spriteOrPrefab == SpriteObject.Sprite)
                {
                    Sprite sprite = sprites[i];
                    // Width in world units from the sprite rect: 128 px at 64 pixels per unit with
                    // sizeMultiplier 1 gives 2. The random newMult below does not change this slot
                    // size.
                    size = (sizeMultiplier * sprite.rect.width) / sprite.pixelsPerUnit;
                    // With emptyRatio 0.25, about three of four slots are filled; a skipped slot
                    // still advances the cursor by its size.
                    if (Random.Range(0f, 1f) > emptyRatio && size < totalDist - distance)
                    {

                        // Centers the item in its slot: segment start, plus the direction times
                        // distance plus half the size, raised by yOffset.
                        Vector3 pos = container.position + ((Vector3)path.pathVerts[j] * container.transform.lossyScale.x) + ((Vector3)delta * (distance + size / 2)) + Vector3.up * yOffset;

                        GameObject s = new GameObject(sprite.name);
                        // Turns the item's x axis along the segment; a direction of (0,1) gives 90
                        // degrees.
                        s.transform.rotation = Quaternion.Euler(Vector3.forward * Vector2.SignedAngle(Vector2.right, delta));

                        // When sizeMultiplierMax is zero, every item uses sizeMultiplier;
                        // otherwise the scale is random in that range.
                        float newMult = sizeMultiplierMax != 0 ? Random.Range(sizeMultiplier, sizeMultiplierMax) : sizeMultiplier;
                        s.transform.localScale = Vector3.one * newMult;
                        // Larger items are pushed further along +z by their scale value.
                        s.transform.position = pos + Vector3.forward * newMult;
                        s.transform.SetParent(container);

                        s.transform.position = pos + Vector3.forward * newMult;

                        s.AddComponent<SpriteRenderer>();
                        s.GetComponent<SpriteRenderer>().sprite = sprite;
                        s.GetComponent<SpriteRenderer>().color = terrain.vertexColor;
                        s.GetComponent<SpriteRenderer>().sortingLayerName = terrain.GetComponent<Renderer>().sortingLayerName;
                        s.GetComponent<SpriteRenderer>().sortingOrder = terrain.GetComponent<Renderer>().sortingOrder;
                        // lastIndex changes only when an item is actually placed.
                        lastIndex = i;
                    }
                }
                else
                {

                    GameObject p = objects[i];
                    SpriteRenderer[] renderers = p.GetComponentsInChildren<SpriteRenderer>();
                    for (int k = 0; k < renderers.Length; k++)
                    {
                        // A prefab's size is the widest sprite among its child SpriteRenderers.
                        size = Mathf.Max(size, (sizeMultiplier * renderers[k].sprite.rect.width) / renderers[k].sprite.pixelsPerUnit);
                    }
                    if (Random.Range(0f, 1f) > emptyRatio && size < (totalDist - distance))
                    {
                        Vector3 pos = container.position + ((Vector3)path.pathVerts[j] * container.transform.lossyScale.x) + ((Vector3)delta * (distance + size / 2)) + Vector3.up * yOffset;
                        GameObject q = Instantiate(p, pos, Quaternion.Euler(Vector3.forward * Vector2.SignedAngle(Vector2.right, delta)));
                        float newMult = sizeMultiplierMax != 0 ? Random.Range(sizeMultiplier, sizeMultiplierMax) : sizeMultiplier;
                        q.transform.localScale = Vector3.one * newMult;
                        q.transform.position = pos + Vector3.forward * newMult;
                        q.transform.SetParent(container);
                        renderers = q.GetComponentsInChildren<SpriteRenderer>();
                        for (int k = 0; k < renderers.Length; k++)
                        {
                            renderers[k].color = terrain.vertexColor;
                            renderers[k].sortingLayerName = terrain.GetComponent<Renderer>().sortingLayerName;
                            renderers[k].sortingOrder = terrain.GetComponent<Renderer>().sortingOrder;
                        }
                        lastIndex = i;
                    }

                }

                // The cursor moves past the slot plus a random gap in [spacingMin, spacingMax],
                // whether or not the slot was filled.
                distance += size + Random.Range(spacingMin, spacingMax);


            }
            // The container is a sibling, so deactivating this GameObject leaves the placed
            // objects active.
            if (autoDeactivate)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
