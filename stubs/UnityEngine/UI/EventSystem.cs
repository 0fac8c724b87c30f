// Stand-in for Unity's UI: UnityEngine.EventSystems (EventSystem with its standalone input module, UIBehaviour, event data, handler interfaces).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Runs the UI pointer pipeline. Each frame the current EventSystem reads touches or the mouse
    /// and raycasts the graphics under each point. It then sends down, up, click and drag events to
    /// handlers found on or above the hit object. Host pointer calls go through the same UIPointer
    /// steps, kept in their own pointer table.
    /// </summary>
    public interface IEventSystemHandler
    {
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

    /// <summary>One pointer (the mouse, a finger, or a host pointer) as the handlers see it.</summary>
    public class PointerEventData
    {
        /// <summary>
        /// These are internal fields in this stub, while Unity's PointerEventData exposes delta,
        /// pressPosition, eligibleForClick and the pointer objects as public properties.
        /// </summary>
        internal bool engineHeld;
        internal Vector2 delta;
        internal Vector2 pressPosition;
        internal bool eligibleForClick;

        /// <summary>The object under the pointer.</summary>
        internal GameObject pointerEnter;

        /// <summary>The object that took the press (a down handler, else a click handler).</summary>
        internal GameObject pointerPress;

        /// <summary>The object that takes the drag events.</summary>
        internal GameObject pointerDrag;

        /// <summary>
        /// Internal in this stub; Unity's PointerEventData has a public constructor that takes an
        /// EventSystem.
        /// </summary>
        internal PointerEventData()
        {
        }

        public Vector2 position { get; set; }
        public bool dragging { get; set; }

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
        /// <summary>
        /// The setter is internal in this stub, while any script can assign Unity's
        /// EventSystem.current.
        /// </summary>
        public static EventSystem current { get; internal set; }

        /// <summary>
        /// Defaults to 5 pixels in this stub, while Unity's EventSystem defaults to 10.
        /// </summary>
        public int pixelDragThreshold { get; set; } = 5;

        public GameObject currentSelectedGameObject { get; internal set; }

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
                Debug.LogWarning("EventSystem on " + name + " stays idle: the one on " + current.name + " handles input");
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
            var hits = new List<(int order, int depth, GameObject go)>();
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
                if (!shown || root == null)
                {
                    continue;
                }
                if (!RectTransformUtility.RectangleContainsScreenPoint(rt, screenPosition, null) || Clipped(g.transform, screenPosition))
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
                hits.Add((root.sortingOrder, order[g.transform], g.gameObject));
            }
            return hits.OrderByDescending(h => h.order).ThenByDescending(h => h.depth)
                .Select(h => h.go).ToList();
        }

        static bool Clipped(Transform from, Vector2 screenPosition)
        {
            for (Transform t = from; t != null; t = t.parent)
            {
                Mask mask = t.GetComponent<Mask>();
                if (mask != null && mask.isActiveAndEnabled && t is RectTransform rt
                    && !RectTransformUtility.RectangleContainsScreenPoint(rt, screenPosition, null))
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
                data = new PointerEventData { position = position };
                pointers[pointerId] = data;
            }
            return data;
        }

        internal static void MoveTo(PointerEventData data, Vector2 position)
        {
            data.delta = position - data.position;
            data.position = position;
        }

        /// <summary>The pointer is over go: hovered lists go and its parents.</summary>
        internal static void Hover(PointerEventData data, GameObject go)
        {
            // Only records what is under the pointer; unlike Unity, no pointer-enter or
            // pointer-exit events are sent when it changes.
            var now = new List<GameObject>();
            for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
            {
                now.Add(t.gameObject);
            }
            data.pointerEnter = go;
            data.hovered = now;
        }

        internal static void Press(PointerEventData data, GameObject go)
        {
            EventSystem system = EventSystem.current;
            data.eligibleForClick = true;
            data.delta = Vector2.zero;
            data.dragging = false;
            data.pressPosition = data.position;
            if (system != null && GetHandler<Selectable>(go) != system.currentSelectedGameObject)
            {
                system.currentSelectedGameObject = null;
            }
            GameObject pressed = ExecuteHierarchy<IPointerDownHandler>(go, data, (h, d) => h.OnPointerDown(d));
            if (pressed == null)
            {
                pressed = GetHandler<IPointerClickHandler>(go);
            }
            data.pointerPress = pressed;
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
            if (!data.dragging && (data.position - data.pressPosition).sqrMagnitude >= threshold * threshold)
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
            data.eligibleForClick = false;
            data.pointerPress = null;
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
                    // Only Ended counts as a release here, while Unity's input module also
                    // releases a Canceled touch. In this stub a cancelled touch stays held until
                    // it is no longer among Input's touches.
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
            // Only the left button is handled, while Unity's standalone input module also sends
            // pointer events for the right and middle buttons.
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
