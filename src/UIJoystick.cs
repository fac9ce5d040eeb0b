/*
 * Turns touches on a UI joystick into the static input vector, in one of two modes chosen by
 * GameData's joyType. In digital mode, Update reads a Rewired TouchJoystick and snaps each axis to
 * -1, 0 or 1, and the pointer handlers return early. In the other mode, the pointer handlers store
 * the latest event, set isMoving and run the fade and scale tweens. Update then positions
 * everything each frame: it places the knob with updatePos while a touch is held, or eases it home
 * with ResetPos, applies the dead zone, and eases the background toward joyBackgroundPos.
 */
using System;
using Rewired.ComponentControls;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.Playables;
using UnityEngine;

public class UIJoystick : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
    [Serializable]
    public class Directions
    {
        public Image image;
        public Vector2 direction;
    }

    [Tooltip("Si on veut mettre le joystick pile sur la position du pouce, plutot que décalé")]
    public bool SnapToPositionOnTouch = false;
    /// <summary>
    /// When set, background positions chosen on touch are clamped so they are never left of or
    /// below originPos.
    /// </summary>
    public bool ContraindreMargesBordEcran = true;
    /// <summary>
    /// Used only when SnapToPositionOnTouch is off. A touch outside the circle then moves the
    /// background so that the touch lies on its rim.
    /// </summary>
    public bool MoveTowardsClick = false;

    public TouchJoystick digitalJoystick;

    public Directions[] directions;

    public Color inactiveArrowColor;
    public Color activeArrowColor;

    public RectTransform joy;
    public RectTransform joyBackground;
    /// <summary>
    /// The target that the background eases toward in Update; ResetPos sets it back to originPos.
    /// </summary>
    private Vector3 joyBackgroundPos;
    public RectTransform cercleImage;

    public bool scaleBigOnTouch = true;
    public Ease scaleEase;
    public float scaleTime = 0.3f;
    public float moveScale;
    private float initialScale;
    public float moveAlpha;
    private float initialAlpha;

    public float margesEcran = 20;
    /// <summary>
    /// Lerp factor per second. At 60 fps each frame closes about a third of the remaining gap (20 /
    /// 60).
    /// </summary>
    private float speedToReturn = 20;

    /// <summary>
    /// Knob travel in canvas units: half the scaled circle width minus half the knob width. For
    /// example, a circle 200 wide at scale 1 with a knob 60 wide gives 70.
    /// </summary>
    private float radius;
    /// <summary>
    /// Each axis is zeroed when it falls below deadZone / radius; for example, 10 / 70 gives about
    /// 0.14.
    /// </summary>
    public float deadZone;
    /// <summary>
    /// Static, so a single value is shared by every UIJoystick; inputView copies it for the
    /// inspector.
    /// </summary>
    public static Vector2 input;
    public Vector2 inputView;

    public Vector3 destination;
    public Vector3 touchPos;

    public Vector3 originPos;

    private float originRadius;

    private float bigRadius;
    private bool isMoving;

    /// <summary>
    /// Screen width divided by the CanvasScaler reference width, e.g. 2160 / 1080 = 2. It converts
    /// canvas lengths to screen pixels.
    /// </summary>
    public float screenSizeFactor;


    public CanvasGroup joyCanvasGroup;

    public Vector2 percentOrigin;

    private bool hasStartedMoving;

    public bool useScreenSizeFactor;
    /// <summary>
    /// The latest pointer event; while isMoving is set, Update passes it to updatePos every frame.
    /// </summary>
    private PointerEventData lastdata;
    public float Dist;

    void Start()
    {
        initialScale = cercleImage.localScale.x;
        initialAlpha = joyCanvasGroup.alpha;
        joyBackgroundPos = joyBackground.position;
        originPos = joyBackground.position;
        radius = cercleImage.rect.width * cercleImage.localScale.x / 2 - joy.rect.width / 2;
        originRadius = radius;

        this.percentOrigin = new Vector2(joyBackground.localPosition.x / Screen.width, joyBackground.localPosition.y / Screen.height);

        bigRadius = originRadius * (moveScale / initialScale);

        for (int i = 0; i < directions.Length; i++)
        {
            directions[i].image.color = inactiveArrowColor;
        }
    }

    void Update()
    {

        if (GameData.instance.options.joyType == JoyType.digital)
        {
            if (digitalJoystick != null)
            {
                Vector2 vInput = digitalJoystick.GetValue();

                // Each nonzero axis becomes ±1, so (0.3, -0.7) becomes (1, -1); an axis at zero
                // stays zero.
                if (vInput.x != 0)
                {
                    vInput.x = Mathf.Sign(vInput.x);
                }

                if (vInput.y != 0)
                {
                    vInput.y = Mathf.Sign(vInput.y);
                }

                input = vInput;
            }

        }
        else
        {
            if (!isMoving)
            {
                ResetPos();
            }

            screenSizeFactor = Screen.width / GuiManager.instance.GetComponent<CanvasScaler>().referenceResolution.x;

            // Recomputed every frame because the circle's scale is tweened while it is touched.
            radius = cercleImage.rect.width * cercleImage.localScale.x / 2 - joy.rect.width / 2;
            if (isMoving)
            {
                updatePos(lastdata);
            }
            

            // Applied after updatePos, so a small deflection reports exactly zero.
            if (Mathf.Abs(input.x) < deadZone / radius)
            {
                input.x = 0;
            }
            if (Mathf.Abs(input.y) < deadZone / radius)
            {
                input.y = 0;
            }

            // Runs whether or not the joystick is held, so background moves from ClosestJoyPos or
            // ResetPos are eased in rather than applied at once.
            joyBackground.position = Vector3.Lerp(joyBackground.position, joyBackgroundPos, Time.deltaTime * speedToReturn);
            inputView = input;
        }
    }

    private void ClosestJoyPos(Vector2 pos)
    {
        Dist = Vector2.Distance(joyBackground.position, pos);


        // Snapping moves the background onto the touch immediately; Dist was already measured from
        // the old position.
        if (SnapToPositionOnTouch)
        {
            var newPos = pos;
            if (ContraindreMargesBordEcran)
            {
                newPos.x = Mathf.Max(newPos.x, originPos.x);
                newPos.y = Mathf.Max(newPos.y, originPos.y);
            }

            joyBackgroundPos = newPos;
            joyBackground.position = joyBackgroundPos;
        }

        // The circle's radius in screen pixels; a touch inside it leaves the target unchanged.
        if (Dist <= cercleImage.rect.width * cercleImage.localScale.x / 2 * screenSizeFactor)
        {
            return;
        }
        else
        {
            if (!SnapToPositionOnTouch)
            {
                if (MoveTowardsClick)
                {
                    // A point one circle radius from the touch, back toward the background. For
                    // example, background (100,100), touch (400,100) and radius 100 give
                    // (300,100).
                    var step = pos + ((Vector2)joyBackground.position - pos).normalized * screenSizeFactor * cercleImage.rect.width * cercleImage.localScale.x / 2;

                    if (ContraindreMargesBordEcran)
                    {
                        step.x = Mathf.Max(step.x, originPos.x);
                        step.y = Mathf.Max(step.y, originPos.y);
                    }

                    joyBackgroundPos = step;
                }
            }
        }


    }

    private void ResetPos()
    {
        input = Vector2.zero;
        // On an exact match it returns before resetting the arrows; until then, the arrows are
        // reset every frame.
        if (joy.position == originPos)
        {
            return;
        }
        // Within one unit, the knob is snapped home, which ends the easing.
        if (Vector3.Distance(joy.position, originPos) < 1)
        {
            joy.localPosition = Vector3.zero;
            joyBackgroundPos = originPos;
        }
        else
        {
            joy.localPosition = Vector3.Lerp(joy.localPosition, Vector3.zero, Time.deltaTime * speedToReturn);
            joyBackgroundPos = originPos;
        }

        UpdateDirectionArrows(Vector2.zero);
    }

    private void updatePos(PointerEventData eventData)
    {
        Vector2 pos = eventData.position;

        // The offset from the circle's centre to the pointer in screen pixels; z is dropped so
        // depth does not change its length.
        var diff = (Vector3)pos - cercleImage.position;
        diff.z = 0;

        float dist = diff.magnitude;

        // Clamped to the on-screen radius so the knob stays inside the circle.
        dist = Mathf.Clamp(dist, 0, radius * screenSizeFactor);

        joy.position = joyBackground.position + diff.normalized * dist;

        Vector2 newInput = joy.localPosition / radius;

        // When the pointer is more than radius away horizontally, x is set to its sign: diff.x =
        // -150 with radius 70 gives -1. The y axis is never pinned this way.
        if (Mathf.Abs(diff.x) > radius)
        {
            newInput.x = Mathf.Sign(diff.x);
        }
        else
        {
            newInput.x = joy.localPosition.x / radius;
        }

        input = newInput;

        UpdateDirectionArrows(newInput);

    }

    private void UpdateDirectionArrows(Vector2 dir)
    {
        for (int i = 0; i < directions.Length; i++)
        {
            // Color.Lerp clamps its factor, so arrows facing away from the input stay inactive.
            // Input (1,0) fully lights an arrow at (1,0), and input (0.7,0.7) lights it 70%.
            directions[i].image.color = Color.Lerp(inactiveArrowColor, activeArrowColor, Vector2.Dot(dir, directions[i].direction));
        }
    }

    public void OnPointerDown(PointerEventData data)
    {
        // Digital mode reads TouchJoystick in Update instead, so each pointer handler returns
        // here.
        if (GameData.instance.options.joyType == JoyType.digital)
        {
            return;
        }
        lastdata = data;
        isMoving = true;
        ClosestJoyPos(data.position);

        joyCanvasGroup.DOFade(1, scaleTime).SetEase(scaleEase);
        if (scaleBigOnTouch)
        {
            cercleImage.DOScale(moveScale, scaleTime).SetEase(scaleEase).OnUpdate(() => { if (!hasStartedMoving) { } }) ;
        }
    }

    public void OnPointerUp(PointerEventData data)
    {
        if (GameData.instance.options.joyType == JoyType.digital)
        {
            return;
        }
        lastdata = data;
        hasStartedMoving = false;
        // Clearing isMoving hands the knob back to ResetPos in Update.
        isMoving = false;

        joyCanvasGroup.DOFade(initialAlpha, scaleTime).SetEase(scaleEase);
        if (scaleBigOnTouch)
        {
            cercleImage.DOScale(initialScale, scaleTime).SetEase(scaleEase);
        }

        // The knob and input are reset immediately rather than waiting for ResetPos to ease them.
        joy.localPosition = Vector3.zero;
        input = Vector2.zero;

        UpdateDirectionArrows(Vector2.zero);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (GameData.instance.options.joyType == JoyType.digital)
        {
            return;
        }
        lastdata = eventData;
        isMoving = true;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (GameData.instance.options.joyType == JoyType.digital)
        {
            return;
        }
        lastdata = eventData;
        isMoving = false;
        hasStartedMoving = false;

        // Input is left as it is here; ResetPos zeroes it on the next Update.
        joy.localPosition = Vector3.zero;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (GameData.instance.options.joyType == JoyType.digital)
        {
            return;
        }
        // This only stores the event; Update moves the knob from it on the next frame.
        lastdata = eventData;
        hasStartedMoving = true;
    }
}
