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

    /// <summary>A scroll view; it keeps the scroll position set on it (1 = top).</summary>
    public class ScrollRect : UIBehaviour
    {
        public float verticalNormalizedPosition { get; set; }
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
