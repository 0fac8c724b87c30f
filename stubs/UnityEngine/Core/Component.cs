// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (coroutines and Invoke timers).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject owner;
        internal bool awoken;
        internal bool started;
        internal bool enableSent;

        public GameObject gameObject
        {
            get { return owner; }
            internal set { owner = value; }
        }

        public Transform transform
        {
            get { return owner.transform; }
        }

        public override string name
        {
            get { return owner != null ? owner.name : objectName; }
            set
            {
                if (owner != null)
                {
                    owner.name = value;
                }
                else
                {
                    objectName = value;
                }
            }
        }

        public string tag
        {
            get { return owner.tag; }
            set { owner.tag = value; }
        }

        /// <summary>Called once per fixed step while the object is active (and, for a Behaviour, enabled).</summary>
        internal virtual void EngineFixedStep(float dt)
        {
        }

        /// <summary>Called once per frame, before the scripts' Update, while the object is active (and enabled).</summary>
        internal virtual void EngineFrame(float dt)
        {
        }

        /// <summary>Called on a clone after Instantiate copied its fields, to unshare its own collections.</summary>
        internal virtual void EngineCloned()
        {
        }

        /// <summary>Called where OnEnable is sent: the component became active and enabled.</summary>
        internal virtual void EngineEnabled()
        {
        }

        /// <summary>Called where OnDisable is sent: the component stopped being active and enabled.</summary>
        internal virtual void EngineDisabled()
        {
        }

        /// <summary>Called when the component is really destroyed, after OnDestroy.</summary>
        internal virtual void EngineDestroyed()
        {
        }

        public bool CompareTag(string tag)
        {
            return owner.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return owner.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return owner.GetComponentInChildren<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return owner.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return owner.GetComponentsInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return owner.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return owner.GetComponentInParent<T>();
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (value == enabledFlag)
                {
                    return;
                }
                enabledFlag = value;
                Engine.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return enabledFlag && owner != null && owner.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            var routine = Engine.CallForEnumerator(this, methodName);
            return routine == null ? null : Engine.StartCoroutine(this, routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Engine.StopCoroutines(this, c => c.Runs(routine));
        }

        public void StopCoroutine(Coroutine routine)
        {
            Engine.StopCoroutines(this, c => c == routine);
        }

        public void StopAllCoroutines()
        {
            Engine.StopCoroutines(this, c => true);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.AddInvoke(this, methodName, time);
        }
    }
}
