// Stand-in for Unity's UI: UnityEngine.EventSystems (EventSystem with its standalone input module, UIBehaviour, event data, handler interfaces).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public interface IDropHandler : IEventSystemHandler
    {
        void OnDrop(PointerEventData eventData);
    }

    /// <summary>The base of Unity's UI components.</summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }

        /// <summary>A clone keeps its events' persistent listeners only, as Unity serializes them.</summary>
        internal override void EngineCloned()
        {
            for (Type t = GetType(); t != null && t != typeof(UIBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (typeof(UnityEventBase).IsAssignableFrom(f.FieldType))
                    {
                        (f.GetValue(this) as UnityEventBase)?.EngineClearRuntime();
                    }
                }
            }
        }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    /// <summary>One pointer (the mouse, a finger, or a host pointer) as the handlers see it.</summary>
    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        internal bool engineHeld;
        internal GameObject engineLastPress;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public int pointerId { get; set; } = -1;
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public InputButton button { get; set; } = InputButton.Left;
        public int clickCount { get; set; }
        public float clickTime { get; set; }
        public bool dragging { get; set; }
        public bool eligibleForClick { get; set; }
        public bool useDragThreshold { get; set; } = true;

        /// <summary>The object under the pointer.</summary>
        public GameObject pointerEnter { get; set; }

        /// <summary>The object that took the press (a down handler, else a click handler).</summary>
        public GameObject pointerPress { get; set; }

        public GameObject rawPointerPress { get; set; }

        /// <summary>The object that takes the drag events.</summary>
        public GameObject pointerDrag { get; set; }

        /// <summary>The object under the pointer and all its parents.</summary>
        public List<GameObject> hovered { get; set; } = new List<GameObject>();
    }

    /// <summary>
    /// Unity's EventSystem with its standalone input module: each frame (before the scripts' Update) the current one reads
    /// Input's touches (or, with no touches, the mouse's left button) and sends the pointer events to the UI under them
    /// (raycast against the graphics' rects on enabled canvases), selecting what a press lands on.
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        [SerializeField] int m_DragThreshold = 5;
        GameObject m_CurrentSelected;

        public static EventSystem current { get; set; }

        public int pixelDragThreshold
        {
            get { return m_DragThreshold; }
            set { m_DragThreshold = value; }
        }

        public GameObject currentSelectedGameObject
        {
            get { return m_CurrentSelected; }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, null);
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            m_CurrentSelected = selected;
        }

        /// <summary>Whether the mouse pointer is over a UI element (as of this frame's input processing).</summary>
        public bool IsPointerOverGameObject()
        {
            return IsPointerOverGameObject(-1);
        }

        /// <summary>Whether the pointer (-1 the mouse, else a touch's fingerId) is over a UI element.</summary>
        public bool IsPointerOverGameObject(int pointerId)
        {
            return UIPointer.inputPointers.TryGetValue(pointerId, out PointerEventData data) && data.pointerEnter != null;
        }

        void OnEnable()
        {
            if (current == null)
            {
                current = this;
            }
            else if (current != this)
            {
                Debug.LogWarning("Multiple EventSystems in scene... this is not supported");
            }
        }

        void OnDisable()
        {
            if (current == this)
            {
                current = null;
            }
        }

        internal override void EngineFrame(float dt)
        {
            if (current == this)
            {
                UIPointer.ProcessInput(this);
            }
        }
    }

    /// <summary>The pointer pipeline shared by the input processing and the host's pointer calls.</summary>
    internal static class UIPointer
    {
        internal static readonly Dictionary<int, PointerEventData> inputPointers = new Dictionary<int, PointerEventData>();
        internal static readonly Dictionary<int, PointerEventData> hostPointers = new Dictionary<int, PointerEventData>();

        internal static void Reset()
        {
            inputPointers.Clear();
            hostPointers.Clear();
        }

        // ---- raycast --------------------------------------------------------------------------------

        /// <summary>The raycast-target graphics under a screen point, topmost first.</summary>
        internal static List<GameObject> RaycastAll(Vector2 screenPosition)
        {
            var hits = new List<(int overlay, int order, int depth, GameObject go)>();
            var depths = new Dictionary<Transform, Dictionary<Transform, int>>();
            foreach (Graphic g in Object.FindObjectsOfType<Graphic>())
            {
                if (!g.raycastTarget || !(g.transform is RectTransform rt))
                {
                    continue;
                }
                Canvas root = null;
                bool shown = true;
                for (Transform t = g.transform; t != null; t = t.parent)
                {
                    foreach (Canvas c in t.GetComponents<Canvas>())
                    {
                        shown &= c.enabled;
                        root = c;
                    }
                }
                if (!shown || root == null || !CanvasGroup.Allows(g.transform, group => group.blocksRaycasts))
                {
                    continue;
                }
                Camera cam = root.EventCamera();
                if (!RectTransformUtility.RectangleContainsScreenPoint(rt, screenPosition, cam) || Clipped(g.transform, screenPosition, cam))
                {
                    continue;
                }
                if (!depths.TryGetValue(root.transform, out Dictionary<Transform, int> order))
                {
                    order = new Dictionary<Transform, int>();
                    int i = 0;
                    foreach (Transform t in Engine.Subtree(root.transform))
                    {
                        order[t] = i++;
                    }
                    depths[root.transform] = order;
                }
                hits.Add((cam == null ? 1 : 0, root.sortingOrder, order[g.transform], g.gameObject));
            }
            return hits.OrderByDescending(h => h.overlay).ThenByDescending(h => h.order).ThenByDescending(h => h.depth)
                .Select(h => h.go).ToList();
        }

        static bool Clipped(Transform from, Vector2 screenPosition, Camera cam)
        {
            for (Transform t = from; t != null; t = t.parent)
            {
                Mask mask = t.GetComponent<Mask>();
                if (mask != null && mask.isActiveAndEnabled && t is RectTransform rt
                    && !RectTransformUtility.RectangleContainsScreenPoint(rt, screenPosition, cam))
                {
                    return true;
                }
            }
            return false;
        }

        internal static GameObject RaycastTop(Vector2 screenPosition)
        {
            return RaycastAll(screenPosition).FirstOrDefault();
        }

        // ---- handlers -------------------------------------------------------------------------------

        static IEnumerable<T> Handlers<T>(GameObject go)
        {
            if (go == null)
            {
                return Enumerable.Empty<T>();
            }
            return go.GetComponents<Component>()
                .Where(c => c is T && (!(c is Behaviour b) || b.isActiveAndEnabled))
                .Cast<T>();
        }

        /// <summary>The first object at or above go with an enabled handler of type T.</summary>
        internal static GameObject GetHandler<T>(GameObject go)
        {
            for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
            {
                if (Handlers<T>(t.gameObject).Any())
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        /// <summary>Calls every enabled T handler on go; an exception is logged, as Unity's event dispatch does.</summary>
        internal static bool Execute<T>(GameObject go, PointerEventData data, Action<T, PointerEventData> call)
        {
            T[] handlers = Handlers<T>(go).ToArray();
            foreach (T handler in handlers)
            {
                try
                {
                    call(handler, data);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return handlers.Length > 0;
        }

        internal static GameObject ExecuteHierarchy<T>(GameObject go, PointerEventData data, Action<T, PointerEventData> call)
        {
            GameObject target = GetHandler<T>(go);
            if (target != null)
            {
                Execute(target, data, call);
            }
            return target;
        }

        // ---- the pointer's phases -------------------------------------------------------------------

        internal static PointerEventData Data(Dictionary<int, PointerEventData> pointers, int pointerId, Vector2 position, out bool created)
        {
            created = !pointers.TryGetValue(pointerId, out PointerEventData data);
            if (created)
            {
                data = new PointerEventData(EventSystem.current) { pointerId = pointerId, position = position };
                pointers[pointerId] = data;
            }
            return data;
        }

        internal static void MoveTo(PointerEventData data, Vector2 position)
        {
            data.delta = position - data.position;
            data.position = position;
        }

        /// <summary>Exit for what the pointer left, enter for what it came over; hovered lists go and its parents.</summary>
        internal static void Hover(PointerEventData data, GameObject go)
        {
            var now = new List<GameObject>();
            for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
            {
                now.Add(t.gameObject);
            }
            List<GameObject> before = data.hovered ?? new List<GameObject>();
            data.pointerEnter = go;
            data.hovered = now;
            foreach (GameObject left in before.Where(b => !now.Contains(b)))
            {
                Execute<IPointerExitHandler>(left, data, (h, d) => h.OnPointerExit(d));
            }
            foreach (GameObject entered in now.Where(n => !before.Contains(n)))
            {
                Execute<IPointerEnterHandler>(entered, data, (h, d) => h.OnPointerEnter(d));
            }
        }

        internal static void Press(PointerEventData data, GameObject go)
        {
            EventSystem system = EventSystem.current;
            data.eligibleForClick = true;
            data.delta = Vector2.zero;
            data.dragging = false;
            data.useDragThreshold = true;
            data.pressPosition = data.position;
            if (system != null && GetHandler<Selectable>(go) != system.currentSelectedGameObject)
            {
                system.SetSelectedGameObject(null, data);
            }
            GameObject pressed = ExecuteHierarchy<IPointerDownHandler>(go, data, (h, d) => h.OnPointerDown(d));
            if (pressed == null)
            {
                pressed = GetHandler<IPointerClickHandler>(go);
            }
            float now = Time.unscaledTime;
            data.clickCount = pressed != null && pressed == data.engineLastPress && now - data.clickTime < 0.3f ? data.clickCount + 1 : 1;
            data.clickTime = now;
            data.engineLastPress = pressed;
            data.pointerPress = pressed;
            data.rawPointerPress = go;
            data.pointerDrag = GetHandler<IDragHandler>(go);
            data.engineHeld = true;
        }

        /// <summary>While held and moving: begins the drag past the drag threshold, then sends drag events.</summary>
        internal static void DragStep(PointerEventData data)
        {
            if (!data.engineHeld || data.pointerDrag == null || data.delta == Vector2.zero)
            {
                return;
            }
            EventSystem system = EventSystem.current;
            float threshold = system != null ? system.pixelDragThreshold : 5f;
            if (!data.dragging && (!data.useDragThreshold || (data.position - data.pressPosition).sqrMagnitude >= threshold * threshold))
            {
                Execute<IBeginDragHandler>(data.pointerDrag, data, (h, d) => h.OnBeginDrag(d));
                data.dragging = true;
            }
            if (data.dragging)
            {
                if (data.pointerPress != data.pointerDrag)
                {
                    Execute<IPointerUpHandler>(data.pointerPress, data, (h, d) => h.OnPointerUp(d));
                    data.eligibleForClick = false;
                    data.pointerPress = null;
                    data.rawPointerPress = null;
                }
                Execute<IDragHandler>(data.pointerDrag, data, (h, d) => h.OnDrag(d));
            }
        }

        internal static void Release(PointerEventData data, GameObject go)
        {
            Execute<IPointerUpHandler>(data.pointerPress, data, (h, d) => h.OnPointerUp(d));
            GameObject clickHandler = GetHandler<IPointerClickHandler>(go);
            if (data.pointerPress != null && data.pointerPress == clickHandler && data.eligibleForClick)
            {
                Execute<IPointerClickHandler>(data.pointerPress, data, (h, d) => h.OnPointerClick(d));
            }
            else if (data.pointerDrag != null && data.dragging)
            {
                ExecuteHierarchy<IDropHandler>(go, data, (h, d) => h.OnDrop(d));
            }
            data.eligibleForClick = false;
            data.pointerPress = null;
            data.rawPointerPress = null;
            if (data.pointerDrag != null && data.dragging)
            {
                Execute<IEndDragHandler>(data.pointerDrag, data, (h, d) => h.OnEndDrag(d));
            }
            data.dragging = false;
            data.pointerDrag = null;
            data.engineHeld = false;
        }

        // ---- Input ----------------------------------------------------------------------------------

        /// <summary>The standalone input module's frame: touches when there are any, else the mouse's left button.</summary>
        internal static void ProcessInput(EventSystem system)
        {
            int count = Input.touchCount;
            if (count > 0)
            {
                if (inputPointers.TryGetValue(-1, out PointerEventData mouse))
                {
                    if (mouse.engineHeld)
                    {
                        Release(mouse, null);
                    }
                    inputPointers.Remove(-1);
                }
                var seen = new HashSet<int>();
                for (int i = 0; i < count; i++)
                {
                    Touch touch = Input.GetTouch(i);
                    seen.Add(touch.fingerId);
                    PointerEventData data = Data(inputPointers, touch.fingerId, touch.position, out bool created);
                    GameObject go = RaycastTop(touch.position);
                    bool ended = touch.phase == TouchPhase.Ended;
                    if (touch.phase == TouchPhase.Began || created)
                    {
                        data.position = touch.position;
                        data.delta = Vector2.zero;
                        Hover(data, go);
                        Press(data, go);
                    }
                    else
                    {
                        MoveTo(data, touch.position);
                        Hover(data, go);
                        if (!ended)
                        {
                            DragStep(data);
                        }
                    }
                    if (ended)
                    {
                        Release(data, go);
                        Hover(data, null);
                        inputPointers.Remove(touch.fingerId);
                    }
                }
                foreach (int gone in inputPointers.Keys.Where(id => !seen.Contains(id)).ToArray())
                {
                    PointerEventData data = inputPointers[gone];
                    Release(data, null);
                    Hover(data, null);
                    inputPointers.Remove(gone);
                }
                return;
            }
            foreach (int gone in inputPointers.Keys.Where(id => id != -1).ToArray())
            {
                PointerEventData data = inputPointers[gone];
                Release(data, null);
                Hover(data, null);
                inputPointers.Remove(gone);
            }
            Vector2 position = Input.mousePosition;
            PointerEventData pointer = Data(inputPointers, -1, position, out _);
            MoveTo(pointer, position);
            GameObject over = RaycastTop(position);
            if (Input.GetMouseButtonDown(0))
            {
                Press(pointer, over);
            }
            if (Input.GetMouseButtonUp(0) && pointer.engineHeld)
            {
                Release(pointer, over);
            }
            Hover(pointer, over);
            DragStep(pointer);
        }
    }
}
