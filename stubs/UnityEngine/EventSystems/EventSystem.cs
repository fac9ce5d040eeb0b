// Stand-in for UnityEngine.EventSystems.EventSystem: the current one is the first enabled; the pointer is over UI when the mouse lies in an active raycast-target Graphic's rect; Send delivers a pointer event for the host.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();

        static EventSystem() { Host.onReset += () => systems.Clear(); }

        public static EventSystem current
        {
            get { return systems.Count > 0 ? systems[0] : null; }
            set
            {
                systems.Remove(value);
                if (value != null) systems.Insert(0, value);
            }
        }

        [SerializeField] int m_DragThreshold = 10;
        public int pixelDragThreshold { get { return m_DragThreshold; } set { m_DragThreshold = value; } }

        void OnEnable() { systems.Add(this); }
        void OnDisable() { systems.Remove(this); }

        public bool IsPointerOverGameObject() { return IsOverGraphic(Input.mousePosition); }

        // Canvases are screen-space overlays: a RectTransform's world position is in pixels.
        static bool IsOverGraphic(Vector2 point)
        {
            foreach (Graphic g in FindObjectsOfType<Graphic>())
            {
                if (!g.isActiveAndEnabled || !g.raycastTarget || !(g.transform is RectTransform rt) || !BlocksRaycasts(rt)) continue;
                Vector3 centre = rt.position, scale = rt.lossyScale;
                // The graphic's rect is taken as axis-aligned and centred on its position, and the
                // mouse position is tested directly. Unity instead raycasts through the current
                // input module, where pivot, rotation and the canvas's raycaster all count, and
                // hits from other raycasters count too.
                if (Mathf.Abs(point.x - centre.x) <= Mathf.Abs(rt.sizeDelta.x * scale.x) / 2f
                    && Mathf.Abs(point.y - centre.y) <= Mathf.Abs(rt.sizeDelta.y * scale.y) / 2f) return true;
            }
            return false;
        }

        static bool BlocksRaycasts(Transform t)
        {
            // This walks every ancestor up to the root. Unity stops at a CanvasGroup that has
            // ignoreParentGroups set, so groups above that one don't count there.
            for (; t != null; t = t.parent)
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                    if (group.enabled && !group.blocksRaycasts) return false;
            return true;
        }

        /// <summary>Delivers a pointer event as the input module does: to the handlers on the object, or on its nearest parent that has one.</summary>
        public static bool Send(GameObject target, EventTriggerType type, PointerEventData eventData)
        {
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) return false;
                var handlers = new List<Component>();
                foreach (Component c in t.GetComponents<Component>())
                    if (Handles(c, type) && (!(c is Behaviour b) || b.isActiveAndEnabled)) handlers.Add(c);
                foreach (Component c in handlers)
                {
                    try { Deliver(c, type, eventData); }
                    catch (Exception e) { Debug.LogException(e); }
                }
                if (handlers.Count > 0) return true;
            }
            return false;
        }

        static bool Handles(Component c, EventTriggerType type)
        {
            switch (type)
            {
                case EventTriggerType.PointerDown: return c is IPointerDownHandler;
                case EventTriggerType.PointerUp: return c is IPointerUpHandler;
                case EventTriggerType.PointerClick: return c is IPointerClickHandler;
                case EventTriggerType.BeginDrag: return c is IBeginDragHandler;
                case EventTriggerType.Drag: return c is IDragHandler;
                default: return c is IEndDragHandler;
            }
        }

        static void Deliver(Component c, EventTriggerType type, PointerEventData eventData)
        {
            switch (type)
            {
                case EventTriggerType.PointerDown: ((IPointerDownHandler)c).OnPointerDown(eventData); break;
                case EventTriggerType.PointerUp: ((IPointerUpHandler)c).OnPointerUp(eventData); break;
                case EventTriggerType.PointerClick: ((IPointerClickHandler)c).OnPointerClick(eventData); break;
                case EventTriggerType.BeginDrag: ((IBeginDragHandler)c).OnBeginDrag(eventData); break;
                case EventTriggerType.Drag: ((IDragHandler)c).OnDrag(eventData); break;
                default: ((IEndDragHandler)c).OnEndDrag(eventData); break;
            }
        }
    }
}
