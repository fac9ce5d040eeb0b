/*
 * A world-map node that opens the tiki bar panel. It pauses the LevelMusic audio, points the map
 * camera at its own position and activates tikiBar. It refuses while map interaction is disabled
 * or the map is moving.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TikiBarButton : MonoBehaviour {

    public GameObject tikiBar;

    private AudioSource music;

    // Use this for initialization
    void Start ()
    {
        // The AudioSource is cached once here and reused by both handlers.
        music = GameObject.FindGameObjectWithTag("LevelMusic").GetComponent<AudioSource>();
    }

    void OnMouseUp1()
    {
        Debug.Log("interact with world map ? " + WorldMapUI.Instance.canInteractWithWorldMap);
        // Unlike ClickNode, this also ignores the input when the pointer is over a UI element.
        if (!WorldMapUI.Instance.canInteractWithWorldMap || EventSystem.current.IsPointerOverGameObject() || WorldManager.instance.isMovingOnMap)
        {
            return;
        }

        music.Pause();
        WorldMapCam.instance.SetTarget(transform.position);
        tikiBar.SetActive(true);
    }

    public void ClickNode()
    {
        Debug.Log("interact with world map ? " + WorldMapUI.Instance.canInteractWithWorldMap);
        if (!WorldMapUI.Instance.canInteractWithWorldMap  || WorldManager.instance.isMovingOnMap)
        {
            return;
        }

        music.Pause();
        WorldMapCam.instance.SetTarget(transform.position);
        tikiBar.SetActive(true);
    }


}
