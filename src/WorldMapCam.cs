/*
 * Drives the world-map camera by easing it each LateUpdate toward a target, wantedPos, whose X and
 * Z are clamped to the minPos/maxPos box. That target is set by CenterOnPos, by SetTarget, or by
 * dragging the ground with the left mouse button. Its height comes from a ray along the camera's
 * forward on layer 30, plus offset.y. The last map position is kept in lp.dat through ES2 and
 * restored in Start, which holds off dragging until the end of the first frame.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class WorldMapCam : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; a WorldMapCam that wakes later replaces it.
    /// </summary>
    public static WorldMapCam instance;
    public static Vector3 lastKnownPos;

    public Transform target;
    Camera cam;
    public Vector3 offset;
    /// <summary>
    /// X and Z are clamped in LateUpdate; Y comes only from the layer-30 raycasts.
    /// </summary>
    Vector3 wantedPos;

    public bool followPlayer = false;
    /// <summary>
    /// Armed by a left click that hits layer 8 while the map UI allows interaction; cleared on any
    /// frame where the button is up or interaction is off.
    /// </summary>
    public bool initMoveOnMap = false;
    public bool hasStartedMove = false;
    bool canMoveOnMap = false;

    public bool isMovingOnMap = false;
    /// <summary>
    /// Holds isMovingOnMap from the end of the previous LateUpdate, so comparing the two shows a
    /// drag starting or ending.
    /// </summary>
    public bool wasMovingOnMapLastFrame = false;

    /// <summary>
    /// Captured at mouse-down: the ground hit, screen position and camera position that a drag is
    /// measured from.
    /// </summary>
    Vector3 mousePosOnClick;
    Vector2 mouseScreenPosOnClick;
    Vector3 camPosOnClick;

    public float moveThreshold = 1;
    Vector3 lastMousePos;

    Vector3 moveWantedPos;
    public float moveSpeed = 0.025f;

    public Vector3 minPos;
    public Vector3 maxPos;

    Vector3 _lastWMPosition;
    Transform colCam;

    public Vector3 lastWMPosition
    {
        get
        {
            // Zero counts as unset, so the getter returns a fixed default and can never return a
            // stored zero.
            if (_lastWMPosition == Vector3.zero)
            {
                return new Vector3(-8.382331f, -0.86325f, -17.26588f);
            }
            else
            { 
                return _lastWMPosition;
            }
        }
        set
        { 
            _lastWMPosition = value;
        }
    }

    void Awake()
    {
        instance = this;
    }

    IEnumerator Start()
    {
        // On first run the default is written, so later runs load it from lp.dat.
        if (!ES2.Exists(Application.persistentDataPath + "/lp.dat"))
        {
            lastWMPosition = new Vector3(-8.382331f, -0.86325f, -17.26588f);
            ES2.Save(lastWMPosition, Application.persistentDataPath + "/lp.dat");
            Debug.Log("N'existe pas");
        }
        else
        { 
            lastWMPosition = ES2.Load<Vector3>(Application.persistentDataPath + "/lp.dat");
        }

        // Needs a scene object named col_cam, or reading .transform throws; it is moved 10 units
        // along the camera's forward once.
        colCam = GameObject.Find("col_cam").transform;
        colCam.Translate(transform.forward * 10, Space.World);

        cam = GetComponent<Camera>();
        if (lastWMPosition != Vector3.zero)
        {
            CenterOnPos(lastWMPosition, true);
        }

        // Drag input stays off until the initial CenterOnPos target is set and a frame has ended.
        yield return new WaitForEndOfFrame(); 
        canMoveOnMap = true;
    }

    void LateUpdate()
    {
        if (canMoveOnMap)
        {
            MoveOnMap();
        }

        // Clamping the target rather than the camera keeps the eased camera inside the bounds; Y
        // is not clamped.
        wantedPos.x = Mathf.Clamp(wantedPos.x, minPos.x, maxPos.x);
        wantedPos.z = Mathf.Clamp(wantedPos.z, minPos.z, maxPos.z);

        // Covers Time.deltaTime*2 of the remaining gap each frame, about 3.3% at 60 fps, so motion
        // slows near the target.
        transform.position = Vector3.Lerp(transform.position, wantedPos, Time.deltaTime*2);

        wasMovingOnMapLastFrame = isMovingOnMap;
    }

    /// <summary>
    /// With realPos the target is pos plus offset, and the method returns before the height ray.
    /// Otherwise pos is cast along forward onto layer 8, and a miss leaves wantedPos unchanged.
    /// </summary>
    public void CenterOnPos(Vector3 pos, bool realPos = true)
    {
        if (realPos)
        {
            wantedPos = pos + offset;
            return;
        }
        else
        { 
            RaycastHit hit;
            Ray ray = new Ray(pos, transform.forward);
            if (Physics.Raycast(ray, out hit, 100f, 1 << 8))
            {
                wantedPos = hit.point + offset;
            }
        }

        RaycastHit hit2;
        if (Physics.Raycast(transform.position, transform.forward, out hit2, 100f, 1 << 30))
        {
            wantedPos.y = hit2.point.y + offset.y;
        }
    }

    public void SavePos(Vector3 pos)
    {
        lastWMPosition = pos;
        ES2.Save(lastWMPosition, Application.persistentDataPath + "/lp.dat");
    }

    /// <summary>
    /// A drag counts only once the pointer has moved past the EventSystem's pixelDragThreshold from
    /// the click point.
    /// </summary>
    void MoveOnMap()
    {
        RaycastHit hit;
        Ray ray = cam.ScreenPointToRay(Input.mousePosition);

        if (Input.GetMouseButtonDown(0) && WorldMapUI.Instance != null && WorldMapUI.Instance.canInteractWithWorldMap)
        {
            if (Physics.Raycast(ray, out hit, 100f, 1 << 8))
            {
                initMoveOnMap = true;
                mousePosOnClick = hit.point;
                mouseScreenPosOnClick = Input.mousePosition;
                camPosOnClick = transform.position;
            }
        }

        if (Input.GetMouseButton(0) && initMoveOnMap && WorldMapUI.Instance.canInteractWithWorldMap)
        {
            Vector2 mouseCurrentPos = Input.mousePosition;
            bool dragging = Vector2.Distance(mouseScreenPosOnClick, mouseCurrentPos) > EventSystem.current.pixelDragThreshold;

            if (Physics.Raycast(ray, out hit, 100f, 1 << 8))
            {
                if (dragging)
                { 
                    followPlayer = false;
                    isMovingOnMap = true;
                    if (WorldManager.instance)
                    {
                        WorldManager.instance.isMovingOnMap = true;
                    }
                    hasStartedMove = true;
                    // Reversed so the map follows the pointer: at moveSpeed 0.025, a hit point
                    // moving 40 units east shifts the target 1 unit west of camPosOnClick.
                    Vector3 distance = (mousePosOnClick - hit.point) * moveSpeed;
                    distance.y = 0;
                    wantedPos = camPosOnClick + distance;
                }
            }
        }
        else 
        { 
            initMoveOnMap = false;
            isMovingOnMap = false;
            if (WorldManager.instance)
            {
                WorldManager.instance.isMovingOnMap = false;
            }
        }

        // Runs every frame, drag or not, from the camera's current position.
        RaycastHit hit2;
        if (Physics.Raycast(transform.position, transform.forward, out hit2, 100f, 1 << 30))
        {
            wantedPos.y = hit2.point.y + offset.y;
        }
    }

    public void SetTarget(Vector3 pos)
    {
        RaycastHit hit;
        // Casting from 10 units behind pos still hits a surface that pos lies on; a miss keeps the
        // previous target.
        if (Physics.Raycast(pos - transform.forward * 10f, transform.forward, out hit, 100f, 1 << 30))
        {
            wantedPos = hit.point + offset;
        }

        RaycastHit hit2;
        if (Physics.Raycast(transform.position, transform.forward, out hit2, 100f, 1 << 30))
        {
            wantedPos.y = hit2.point.y + offset.y;
        }
    }
}
