// Stand-in for the Unity engine: the host's side of the UI (pressing buttons, pointers on UI objects, typing, wiring listeners).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        static partial void ResetUI()
        {
            EventSystem.current = null;
            UIPointer.Reset();
        }

        /// <summary>
        /// Taps an active button's centre: pointer down, up and click on the button itself (whatever covers it), which
        /// selects it and, when it is interactable, invokes onClick. Returns whether onClick was invoked.
        /// </summary>
        public static bool Click(Button button)
        {
            if (!button.IsActive())
            {
                return false;
            }
            bool clicks = button.IsInteractable();
            Vector2 centre = ScreenCentre(button.transform as RectTransform ?? button.gameObject.AddComponent<RectTransform>());
            var data = new PointerEventData { position = centre };
            UIPointer.Hover(data, button.gameObject);
            UIPointer.Press(data, button.gameObject);
            UIPointer.Release(data, button.gameObject);
            UIPointer.Hover(data, null);
            return clicks;
        }

        /// <summary>
        /// Presses a host pointer at a screen point on the UI object under it (or on target, when given): pointer-down
        /// handlers, selection, and the drag handler that later moves will drive. Returns the pointer's event data.
        /// </summary>
        public static PointerEventData PointerDown(Vector2 screenPosition, GameObject target = null, int pointerId = -1)
        {
            PointerEventData data = UIPointer.Data(UIPointer.hostPointers, pointerId, screenPosition, out _);
            data.position = screenPosition;
            GameObject go = target ?? UIPointer.RaycastTop(screenPosition);
            UIPointer.Hover(data, go);
            UIPointer.Press(data, go);
            return data;
        }

        /// <summary>
        /// Moves a host pointer to a screen point (hovered lists the object under it and its parents), then, while pressed, begin-drag once past EventSystem.pixelDragThreshold and a drag event.
        /// </summary>
        public static PointerEventData PointerMove(Vector2 screenPosition, int pointerId = -1)
        {
            PointerEventData data = UIPointer.Data(UIPointer.hostPointers, pointerId, screenPosition, out _);
            UIPointer.MoveTo(data, screenPosition);
            UIPointer.Hover(data, UIPointer.RaycastTop(screenPosition));
            UIPointer.DragStep(data);
            return data;
        }

        /// <summary>
        /// Releases a host pointer at a screen point (over target, when given): pointer-up on what took the press, a click
        /// when released over it without dragging away, then end-drag.
        /// </summary>
        public static PointerEventData PointerUp(Vector2 screenPosition, GameObject target = null, int pointerId = -1)
        {
            PointerEventData data = UIPointer.Data(UIPointer.hostPointers, pointerId, screenPosition, out _);
            UIPointer.MoveTo(data, screenPosition);
            GameObject go = target ?? UIPointer.RaycastTop(screenPosition);
            UIPointer.Hover(data, go);
            UIPointer.Release(data, go);
            UIPointer.hostPointers.Remove(pointerId);
            return data;
        }

        /// <summary>
        /// Types into an input field as the on-screen keyboard does: selects it and appends one character at a time (each
        /// change invokes onValueChange).
        /// </summary>
        public static void TypeText(InputField field, string text)
        {
            if (EventSystem.current != null)
            {
                EventSystem.current.currentSelectedGameObject = field.gameObject;
            }
            foreach (char c in text)
            {
                field.text += c;
            }
        }

        /// <summary>
        /// Wires a listener as a scene or prefab file does (Unity's inspector): target's public method by name, called with
        /// the event's arguments when it takes them, else with none. Unlike AddListener, Instantiate copies it, pointing
        /// into the clone when target is inside the cloned object.
        /// </summary>
        public static void AddPersistentListener(UnityEventBase unityEvent, Object target, string methodName)
        {
            unityEvent.EngineAddPersistent(target, methodName, null, false);
        }

        /// <summary>As above, with a fixed argument (a bool, int, float, string or object, as Unity's inspector offers).</summary>
        public static void AddPersistentListener(UnityEventBase unityEvent, Object target, string methodName, object argument)
        {
            unityEvent.EngineAddPersistent(target, methodName, argument, true);
        }

        static Vector2 ScreenCentre(RectTransform rt)
        {
            if (rt.root is RectTransform root)
            {
                root.GetComponent<Canvas>()?.EngineLayout();
            }
            rt.Sync();
            return rt.TransformPoint(rt.rect.center);
        }
    }
}
