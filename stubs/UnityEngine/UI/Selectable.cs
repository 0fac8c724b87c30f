// Stand-in for Unity's UI: Selectable and the controls (Button, Slider, Scrollbar, InputField) and ScrollRect; their events invoke their listeners.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>A control that can be interactable and selected; a press on it selects it in the EventSystem.</summary>
    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour, IPointerDownHandler
    {
        [SerializeField] bool interactableFlag = true;

        public bool interactable
        {
            get { return interactableFlag; }
            set { interactableFlag = value; }
        }

        /// <summary>Interactable, and every CanvasGroup above allows interaction.</summary>
        public virtual bool IsInteractable()
        {
            return interactableFlag && CanvasGroup.Interactable(transform);
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (IsInteractable() && EventSystem.current != null)
            {
                EventSystem.current.currentSelectedGameObject = gameObject;
            }
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] ButtonClickedEvent clicked = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return clicked; }
        }

        /// <summary>A click on an active, interactable button invokes onClick.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            clicked.Invoke();
        }
    }

    public class Slider : Selectable
    {
        [SerializeField] float current;

        /// <summary>Clamped to [0, 1].</summary>
        public float value
        {
            get { return current; }
            set { current = Mathf.Clamp01(value); }
        }
    }

    public class Scrollbar : Selectable
    {
        [SerializeField] float current;

        /// <summary>The handle's position, clamped to [0, 1].</summary>
        public float value
        {
            get { return current; }
            set { current = Mathf.Clamp01(value); }
        }
    }

    /// <summary>
    /// A scroll view: content moves inside this object's rect. The normalized positions are computed from the content's
    /// rect against this rect (0 = content's left/bottom edge at the view's, 1 = its right/top edge at the view's).
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] RectTransform contentRect;

        public RectTransform content
        {
            get { return contentRect; }
            set { contentRect = value; }
        }

        public float verticalNormalizedPosition
        {
            get { return GetNormalized(1); }
            set { SetNormalized(1, value); }
        }

        /// <summary>The content's rect in this object's local space.</summary>
        Rect ContentBounds()
        {
            RectTransform view = Graphic.EngineRectTransform(this);
            Rect r = contentRect.rect;
            Vector2 min = new Vector2(float.MaxValue, float.MaxValue);
            Vector2 max = new Vector2(float.MinValue, float.MinValue);
            foreach (Vector2 corner in new[] { r.min, r.max, new Vector2(r.xMin, r.yMax), new Vector2(r.xMax, r.yMin) })
            {
                Vector3 p = view.InverseTransformPoint(contentRect.TransformPoint(corner));
                min = Vector2.Min(min, p);
                max = Vector2.Max(max, p);
            }
            return Rect.MinMaxRect(min.x, min.y, max.x, max.y);
        }

        float GetNormalized(int axis)
        {
            if (contentRect == null)
            {
                return 0f;
            }
            Rect view = Graphic.EngineRectTransform(this).rect;
            Rect content = ContentBounds();
            float hidden = content.size[axis] - view.size[axis];
            if (hidden <= 0f)
            {
                return view.min[axis] > content.min[axis] ? 1f : 0f;
            }
            return (view.min[axis] - content.min[axis]) / hidden;
        }

        void SetNormalized(int axis, float value)
        {
            if (contentRect == null)
            {
                return;
            }
            RectTransform viewTransform = Graphic.EngineRectTransform(this);
            Rect view = viewTransform.rect;
            Rect content = ContentBounds();
            float hidden = content.size[axis] - view.size[axis];
            float offset = view.min[axis] - value * hidden - content.min[axis];
            if (offset == 0f)
            {
                return;
            }
            Vector3 shift = Vector3.zero;
            shift[axis] = offset;
            contentRect.position += viewTransform.TransformVector(shift);
        }
    }

    /// <summary>
    /// A text entry field: a change of text invokes onValueChange (the game uses this older name). The host types
    /// with EngineHost.TypeText.
    /// </summary>
    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [SerializeField] string currentText = string.Empty;
        [SerializeField] OnChangeEvent changed = new OnChangeEvent();

        public string text
        {
            get { return currentText; }
            set
            {
                string v = value ?? string.Empty;
                if (currentText == v)
                {
                    return;
                }
                currentText = v;
                changed.Invoke(v);
            }
        }

        public OnChangeEvent onValueChange
        {
            get { return changed; }
        }
    }
}
