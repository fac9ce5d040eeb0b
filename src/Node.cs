/*
 * Drives one world map node. On Start, and again each time GameData finishes syncing, it looks up
 * its Level by the GameObject's name and loads that level's save data by scene name. After a frame
 * it shows or hides the lock, the golden marker and the world sign. A click, or a WorldMapUI level
 * change naming this level, centres the camera and sets the shared static targetNode, which raises
 * OnNodeUpdate. The subscriptions made in Awake are removed in OnDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Resources;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Node : MonoBehaviour
{
    public bool activeNode;
    public TextMeshPro pastilleTxt;

    [SerializeField] public Level nodeLevel;

    public LevelSaveData levelData;
    public static GameObject _targetNode;
    public static System.Action OnNodeUpdate;
    [SerializeField] public Transform modelContainer;
    public Renderer pastille;
    public GameObject verrou;
    public GameObject golden;
    /// <summary>
    /// The setter raises OnNodeUpdate on every assignment, even when the value does not change, so
    /// setting it to null also notifies listeners.
    /// </summary>
    public static GameObject targetNode
    {
        get => _targetNode;
        set
        {
            _targetNode = value;
            if(OnNodeUpdate != null)
                OnNodeUpdate();
        }
    }
    public GameObject worldPancarte;
    void Awake()
    {
        GameData.OnFinishSyncing += OnSync;
        GameData.OnLevelSave += OnLevelSave;
        WorldMapUI.OnLevelChanged += OnLevelChanged;
    }
    private void OnDestroy()
    {
        GameData.OnFinishSyncing -= OnSync;
        GameData.OnLevelSave -= OnLevelSave;
        WorldMapUI.OnLevelChanged -= OnLevelChanged;

        // Without this, the static selection would still point at a destroyed object.
        if(targetNode == gameObject)
            targetNode = null;
        
    }

    void Start()
    {

        OnSync();
    }
    private void OnSync()
    {
        StartCoroutine(Sync());
    }
    void OnLevelChanged(LevelSaveData l)
    {
        // Assuming all your nodes have a reference to their level data
        if (l.levelName == levelData.levelName)
        {
            WorldMapCam.instance.CenterOnPos(transform.position);
            targetNode = gameObject;
        }
    }
    void OnLevelSave(LevelSaveData lev, string levName) 
    {
        if(levName == levelData.levelName)
            levelData = lev;
    }
    /// <summary>
    /// SetLevel must run first, because AssignLevel reads nodeLevel.sceneName. No WorldManager is
    /// passed here, so the pastille material is left as it is.
    /// </summary>
    IEnumerator Sync()
    {
        SetLevel(GameData.instance);
        yield return StartCoroutine(AssignLevel());
        yield return new WaitForEndOfFrame();
        // && binds tighter than ||, so comingSoon alone shows the lock. Otherwise the lock shows
        // only outside world 7, when not all levels are unlocked and this level is still locked.
        verrou.SetActive(nodeLevel.worldNb != 7 && !GameData.instance.AllLevelsUnlocked && !levelData.unlocked || nodeLevel.comingSoon);
        
        golden.SetActive(levelData.GoldenStage);

        //pas de verrou sur le monde final (7)
        if (nodeLevel.worldNb == 7)
        {
            // These flags are set after the lock visibility has been decided, so they do not
            // change it on this pass.
            levelData.unlocked = true;
            levelData.bought = true;
        }

        else if (levelData.firstOfWorld && worldPancarte != null)
        {
            // The sign shows while the world's first level is either not bought or not unlocked.
            bool active = !levelData.bought || !levelData.unlocked;
            worldPancarte.SetActive(active);
        }
    }

    /// <summary>
    /// Unlike ClikNode, this also ignores clicks made over UI elements and does not store
    /// lastWMPosition.
    /// </summary>
    private void OnMouseUp1()
    {
        if (!WorldMapUI.Instance.canInteractWithWorldMap)
            return;
        // Vérifier si un élément de l'UI (EventSystem) a été cliqué
        if (EventSystem.current.IsPointerOverGameObject() || WorldManager.instance.isMovingOnMap)
        {
            return;
        }
        WorldMapCam.instance.CenterOnPos(transform.position);
        targetNode = gameObject;
        WorldMapUI.Instance.ShowLevelUI(levelData, nodeLevel);
    }

    public void ClikNode()
    {
        if (!WorldMapUI.Instance.canInteractWithWorldMap || WorldManager.instance.isMovingOnMap)
            return;
        
        WorldMapCam.instance.CenterOnPos(transform.position);
        WorldMapCam.instance.lastWMPosition = transform.position;
        targetNode = gameObject;
        WorldMapUI.Instance.ShowLevelUI(levelData, nodeLevel);
    }
    public IEnumerator AssignLevel()
    {

        // If no save is found, a new default LevelSaveData is used, so later reads of levelData do
        // not hit null.
        levelData = GameData.instance.LoadLevel(GameData.instance.gameSave, nodeLevel.sceneName);
        if (levelData == null)
        {
            Debug.Log("Level data not found for node : " + gameObject.name);
            levelData = new LevelSaveData();
        }
        yield return new WaitForEndOfFrame();
    }
    public void SetLevel(GameData data, WorldManager wm = null)
    {
        nodeLevel = data.GetLevelByName(gameObject.name);
        if (wm != null)
        {
            // worldNb starts at 1, so world 1 uses nodeMaterials[0].
            pastille.material = wm.nodeMaterials[nodeLevel.worldNb - 1];
        }
        pastilleTxt.text = nodeLevel.levelNumber.ToString();
    }
    /// <summary>
    /// 0 makes the node inactive, and 1 or 2 make it active. Any other value leaves activeNode
    /// unchanged.
    /// </summary>
    public void SetNodeType(int NodeType)
    {
        switch (NodeType)
        {
            case 0:
                activeNode = false;

                break;

            case 1:
                activeNode = true;


                break;

            case 2:
                activeNode = true;



                break;

        }
    }

}
