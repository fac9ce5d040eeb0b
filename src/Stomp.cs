/*
 * Decides whether a collider is being crushed: it is crushed when it touches both zones of any
 * pair whose zones are not moving apart. Start drops incomplete pairs and turns each zone into a
 * trigger tagged Stomper on the TrigZone layer, with a StompZone pointing back here. LateUpdate
 * records each pair's distance every frame to set isOpening, and isCrushed reads that flag.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This class is for any game objects we want to crush the player
/// </summary>
[DisallowMultipleComponent]    // https://docs.unity3d.com/ScriptReference/DisallowMultipleComponent.html
public class Stomp : MonoBehaviour {

    public List<CrushZoneDuo> crushZones = new List<CrushZoneDuo>();

    [System.Serializable]
    public class CrushZoneDuo
    {
        [HideInInspector]
        public bool isOpening;
        [HideInInspector]
        public float lastDistance;
        public BoxCollider2D crushZone1;
        public BoxCollider2D crushZone2;
        public bool staticZone2;
    }

	public bool isCrushed(BoxCollider2D col){

        for(int i=0; i < crushZones.Count; i++)
        {
            if(crushZones[i].crushZone1 != null && crushZones[i].crushZone2 != null && !crushZones[i].isOpening)
            {

                bool colCrush1 = crushZones[i].crushZone1.IsTouching(col);
                bool colCrush2 = crushZones[i].crushZone2.IsTouching(col);

                // Touching only one zone is not enough. The collider has to touch both zones of
                // the same pair.
                if (colCrush1 && colCrush2) {
                    return true;
                }
            }
        }

        return false;

	}

	void Start(){


        //remove empty entries
        crushZones.RemoveAll(duo => duo.crushZone1 == null || duo.crushZone2 == null);

        for(int i=0; i < crushZones.Count; i++)
        {
            if (crushZones[i].crushZone1 != null)
            {
                if (crushZones[i].crushZone1.GetComponent<StompZone>() == null)
                {
                    crushZones[i].crushZone1.gameObject.AddComponent<StompZone>();
                }

                crushZones[i].crushZone1.GetComponent<StompZone>().stomp = this;
                crushZones[i].crushZone1.tag = "Stomper";
                crushZones[i].crushZone1.gameObject.layer = LayerMask.NameToLayer("TrigZone");
                crushZones[i].crushZone1.isTrigger = true;
            }



            if (crushZones[i].crushZone2 != null)
            {
                if (crushZones[i].staticZone2)
                {
                    // A static second zone is moved under this object's parent, so it no longer
                    // moves along with this object.
                    crushZones[i].crushZone2.transform.SetParent(transform.parent);
                }

                if (crushZones[i].crushZone2.GetComponent<StompZone>() == null)
                {
                    crushZones[i].crushZone2.gameObject.AddComponent<StompZone>();
                }

                crushZones[i].crushZone2.GetComponent<StompZone>().stomp = this;
                crushZones[i].crushZone2.tag = "Stomper";
                crushZones[i].crushZone2.gameObject.layer = LayerMask.NameToLayer("TrigZone");
                crushZones[i].crushZone2.isTrigger = true;
            }
        }
	}

    private void LateUpdate () {

        for (int i = 0; i < crushZones.Count; i++)
        {
            crushZones[i].isOpening = false;

            // For example, a last distance of 2.0 and a current distance of 2.1 mark the pair as
            // opening. An equal or smaller distance leaves it closed.
            if(Vector2.Distance(crushZones[i].crushZone1.transform.position, crushZones[i].crushZone2.transform.position) > crushZones[i].lastDistance)
            {
                crushZones[i].isOpening = true;
            }

            crushZones[i].lastDistance = Vector2.Distance(crushZones[i].crushZone1.transform.position, crushZones[i].crushZone2.transform.position);
        }
	
	}
}
