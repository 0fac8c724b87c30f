// Stand-in for the Unity engine: GameObject, its components, activation and lookups.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        DontRequireReceiver
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool keptOnLoad;
        internal bool isAsset;
        string tagName = "Untagged";
        int layerIndex;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, new Type[0])
        {
        }

        public GameObject(string name, params Type[] components)
        {
            objectName = name;
            Engine.Register(this);
            Transform t = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            t.gameObject = this;
            this.components.Add(t);
            foreach (Type type in components)
            {
                if (!typeof(Transform).IsAssignableFrom(type))
                {
                    AddComponent(type);
                }
            }
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag
        {
            get { return tagName; }
            // This stub stores any string as the tag. Unity throws when the tag is not defined in
            // the Tag Manager.
            set { tagName = value; }
        }

        public int layer
        {
            get { return layerIndex; }
            // This stub keeps any int as the layer. Unity accepts only layers 0 to 31 and logs an
            // error for others.
            set { layerIndex = value; }
        }

        public bool activeSelf
        {
            get { return activeSelfFlag; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed)
                {
                    return false;
                }
                for (Transform t = transform; t != null; t = t.parentTransform)
                {
                    if (!t.gameObject.activeSelfFlag)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (value == activeSelfFlag)
            {
                return;
            }
            List<GameObject> before = Engine.SubtreeActive(this);
            activeSelfFlag = value;
            Engine.ActivationChanged(this, before);
        }

        public bool CompareTag(string tag)
        {
            return tagName == tag;
        }

        public Component AddComponent(Type componentType)
        {
            return Engine.AddComponent(this, componentType);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        Component[] GetComponents(Type type)
        {
            return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
        }

        public T[] GetComponents<T>()
        {
            return GetComponents(typeof(T)).Cast<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentsInChildren(typeof(T), includeInactive).FirstOrDefault();
        }

        Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var found = new List<Component>();
            CollectInChildren(transform, type, includeInactive, found);
            return found.ToArray();
        }

        static void CollectInChildren(Transform t, Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy)
            {
                return;
            }
            found.AddRange(t.gameObject.GetComponents(type));
            foreach (Transform child in t.children.ToArray())
            {
                CollectInChildren(child, type, includeInactive, found);
            }
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        }

        public T GetComponentInParent<T>()
        {
            return (T)(object)GetComponentsInParent(typeof(T)).FirstOrDefault();
        }

        Component[] GetComponentsInParent(Type type)
        {
            var found = new List<Component>();
            for (Transform t = transform; t != null; t = t.parentTransform)
            {
                if (t.gameObject.activeInHierarchy)
                {
                    found.AddRange(t.gameObject.GetComponents(type));
                }
            }
            return found.ToArray();
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    Engine.Invoke(mb, methodName, value, true);
                }
            }
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (name.Contains("/"))
                {
                    string trimmed = name.TrimStart('/');
                    string path = go.name;
                    for (Transform p = go.transform.parentTransform; p != null; p = p.parentTransform)
                    {
                        path = p.name + "/" + path;
                    }
                    if (path == trimmed || (!name.StartsWith("/") && path.EndsWith("/" + trimmed)))
                    {
                        return go;
                    }
                }
                else if (go.name == name)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined gives null in this stub. Unity throws for a tag that is
            // not defined.
            return Engine.LiveObjects().FirstOrDefault(go => go.activeInHierarchy && go.tagName == tag);
        }
    }
}
