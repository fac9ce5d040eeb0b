/*
 * Draws the iconName gizmo icon at this object's position and forces its local scale to 0.2.
 */
using UnityEngine;
using DungeonArchitect;

public class BillboardGizmo : MonoBehaviour
{
    public string iconName = "flag_icon.png";
    void OnDrawGizmos() {
      Gizmos.DrawIcon (gameObject.transform.position, iconName, true);
        transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
    }
}
