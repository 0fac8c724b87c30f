// Stand-in for Unity's UI: UnityEngine.EventSystems.EventTrigger (listeners wired per pointer event in a scene file).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType
    {
        PointerDown
    }

    /// <summary>
    /// Receives the pointer-down events sent to its object and invokes the callback of each entry
    /// (entries are wired as the scene holds them, e.g. with EngineHost.AddPersistentListener on an entry's callback).
    /// </summary>
    public class EventTrigger : MonoBehaviour, IPointerDownHandler
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<PointerEventData>
        {
        }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            foreach (Entry entry in triggers.ToArray())
            {
                if (entry.eventID == EventTriggerType.PointerDown && entry.callback != null)
                {
                    entry.callback.Invoke(eventData);
                }
            }
        }
    }
}
