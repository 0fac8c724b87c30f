// Stand-in for the Unity engine: the object registry, lifecycle messages, the frame loop, coroutines, Invoke and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeTimer> invokes = new List<InvokeTimer>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();

        internal static void Clear()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parentTransform == null)
                {
                    DestroyNow(go);
                }
            }
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroys.Clear();
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            return objects.Where(go => !go.destroyed && !go.isAsset).ToArray();
        }

        internal static IEnumerable<Transform> Subtree(Transform root)
        {
            yield return root;
            foreach (Transform child in root.children.ToArray())
            {
                foreach (Transform t in Subtree(child))
                {
                    yield return t;
                }
            }
        }

        // ---- lifecycle ------------------------------------------------------------------------------

        static bool Live(GameObject go)
        {
            return !go.destroyed && !go.isAsset && go.activeInHierarchy;
        }

        internal static List<GameObject> SubtreeActive(GameObject go)
        {
            return Subtree(go.transform).Select(t => t.gameObject).Where(Live).ToList();
        }

        internal static void ActivationChanged(GameObject root, List<GameObject> wasActive)
        {
            foreach (GameObject go in wasActive)
            {
                if (!Live(go))
                {
                    foreach (Component c in go.components.ToArray())
                    {
                        Disable(c);
                    }
                    foreach (Coroutine co in coroutines.Where(co => co.owner.gameObject == go).ToArray())
                    {
                        co.Stop();
                        coroutines.Remove(co);
                    }
                }
            }
            WakeSubtree(root);
        }

        internal static void ParentChanged(Transform t, List<GameObject> before)
        {
            if (t.parentTransform != null && t.parentTransform.gameObject.isAsset)
            {
                foreach (Transform s in Subtree(t))
                {
                    s.gameObject.isAsset = true;
                }
            }
            ActivationChanged(t.gameObject, before);
        }

        internal static void WakeSubtree(GameObject go)
        {
            foreach (Transform t in Subtree(go.transform).ToArray())
            {
                if (Live(t.gameObject))
                {
                    foreach (Component c in t.gameObject.components.ToArray())
                    {
                        Wake(c);
                    }
                }
            }
        }

        static void Wake(Component c)
        {
            if (c.destroyed || !Live(c.gameObject))
            {
                return;
            }
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            if (!c.destroyed && Live(c.gameObject) && (!(c is Behaviour b) || b.enabled) && !c.enableSent)
            {
                c.enableSent = true;
                Send(c, "OnEnable");
                c.EngineEnabled();
            }
        }

        static void Disable(Component c)
        {
            if (c.enableSent)
            {
                c.enableSent = false;
                Send(c, "OnDisable");
                c.EngineDisabled();
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.enabled)
            {
                Wake(b);
            }
            else
            {
                Disable(b);
            }
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                Transform old = go.transform;
                if (type.IsInstanceOfType(old))
                {
                    return old;
                }
                var t = (Transform)Activator.CreateInstance(type, true);
                t.gameObject = go;
                t.CopyLocalFrom(old);
                t.parentTransform = old.parentTransform;
                if (t.parentTransform != null)
                {
                    int i = t.parentTransform.children.IndexOf(old);
                    t.parentTransform.children[i] = t;
                }
                t.children = old.children;
                foreach (Transform child in t.children)
                {
                    child.parentTransform = t;
                }
                go.components[0] = t;
                old.destroyed = true;
                return t;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = go;
            go.components.Add(c);
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (typeof(Component).IsAssignableFrom(req.required) && go.GetComponent(req.required) == null)
                {
                    AddComponent(go, req.required);
                }
            }
            Wake(c);
            return c;
        }

        // ---- messages -------------------------------------------------------------------------------

        internal static MethodInfo FindMethod(Type type, string name)
        {
            lock (methodCache)
            {
                if (methodCache.TryGetValue((type, name), out MethodInfo cached))
                {
                    return cached;
                }
                MethodInfo found = null;
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod)
                        .OrderBy(m => m.GetParameters().Length)
                        .FirstOrDefault();
                    if (found != null)
                    {
                        break;
                    }
                }
                methodCache[(type, name)] = found;
                return found;
            }
        }

        internal static bool Send(Component c, string name, object arg = null)
        {
            return c is MonoBehaviour mb && Invoke(mb, name, arg, arg != null);
        }

        internal static bool Invoke(MonoBehaviour mb, string name, object arg, bool withArg)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null)
            {
                return false;
            }
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? new object[0] : new[] { withArg ? arg : (ps[0].HasDefaultValue ? ps[0].DefaultValue : null) };
            try
            {
                object result = m.Invoke(mb, args);
                if (result is IEnumerator routine)
                {
                    StartCoroutine(mb, routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
            return true;
        }

        internal static IEnumerator CallForEnumerator(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null)
            {
                Debug.LogError(mb.GetType().Name + " has no coroutine method " + name + " to start");
                return null;
            }
            return (IEnumerator)m.Invoke(mb, m.GetParameters().Length == 0 ? new object[0] : new object[1]);
        }

        // ---- coroutines -----------------------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            if (!Live(owner.gameObject))
            {
                Debug.LogError("StartCoroutine on " + owner.name + " ignored: the object is not active");
                return null;
            }
            var co = new Coroutine(owner, routine);
            coroutines.Add(co);
            co.Step();
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine co in coroutines.Where(c => c.owner == (object)owner && which(c)).ToArray())
            {
                co.Stop();
                coroutines.Remove(co);
            }
        }

        static void ResumeCoroutines(Coroutine.Phase phase)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done)
                {
                    coroutines.Remove(co);
                }
                else if (co.owner.destroyed || !Live(co.owner.gameObject))
                {
                    co.Stop();
                    coroutines.Remove(co);
                }
                else if (co.Ready(phase))
                {
                    co.Step();
                }
            }
        }

        // ---- invoke ---------------------------------------------------------------------------------

        sealed class InvokeTimer
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time)
        {
            invokes.Add(new InvokeTimer { owner = owner, method = method, due = Time.time + time });
        }

        static void RunInvokes()
        {
            foreach (InvokeTimer timer in invokes.OrderBy(i => i.due).ToArray())
            {
                if (timer.owner.destroyed)
                {
                    invokes.Remove(timer);
                    continue;
                }
                if (timer.due > Time.time || !invokes.Contains(timer))
                {
                    continue;
                }
                invokes.Remove(timer);
                Invoke(timer.owner, timer.method, null, false);
            }
        }

        // ---- destroy --------------------------------------------------------------------------------

        internal static void ScheduleDestroy(Object obj, float t)
        {
            pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            if (obj is GameObject go)
            {
                List<GameObject> before = SubtreeActive(go);
                foreach (Transform t in Subtree(go.transform).Reverse().ToArray())
                {
                    GameObject g = t.gameObject;
                    foreach (Component c in g.components.ToArray())
                    {
                        if (before.Contains(g))
                        {
                            Disable(c);
                        }
                        if (c.awoken)
                        {
                            Send(c, "OnDestroy");
                        }
                        c.EngineDestroyed();
                        // The Transform stays valid until every component of the object had OnDestroy, as in Unity.
                        c.destroyed = !(c is Transform);
                    }
                    t.destroyed = true;
                    g.destroyed = true;
                    coroutines.RemoveAll(co => co.owner.gameObject == g);
                    invokes.RemoveAll(i => i.owner.gameObject == g);
                }
                go.transform.parentTransform?.children.RemoveAll(c => ReferenceEquals(c, go.transform));
                objects.RemoveAll(o => o.destroyed);
            }
            else if (obj is Transform)
            {
                Debug.LogError("A Transform goes only with its GameObject: " + obj.name + " is kept");
            }
            else if (obj is Component c)
            {
                Disable(c);
                if (c.awoken)
                {
                    Send(c, "OnDestroy");
                }
                c.EngineDestroyed();
                c.destroyed = true;
                c.gameObject.components.RemoveAll(k => ReferenceEquals(k, c));
                coroutines.RemoveAll(co => co.owner == (object)c);
                invokes.RemoveAll(i => i.owner == (object)c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void RunDestroys()
        {
            foreach (var pair in pendingDestroys.ToArray())
            {
                if (pair.Value <= Time.time)
                {
                    pendingDestroys.Remove(pair);
                    DestroyNow(pair.Key);
                }
            }
        }

        // ---- the frame ------------------------------------------------------------------------------

        static IEnumerable<Component> Running()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!Live(go))
                {
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (!c.destroyed && c.awoken && (!(c is Behaviour b) || b.enabled) && Live(go))
                    {
                        yield return c;
                    }
                }
            }
        }

        internal static void Frame(float delta)
        {
            Time.BeginFrame(delta);
            StartNew();
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-6f)
            {
                Time.BeginFixed();
                PhysicsContacts.FixedStep();
                foreach (Component c in Running())
                {
                    c.EngineFixedStep(Time.fixedDeltaTime);
                }
                foreach (Component c in Running())
                {
                    if (c.started)
                    {
                        Send(c, "FixedUpdate");
                    }
                }
                Time.EndFixed();
            }
            StartNew();
            foreach (Component c in Running())
            {
                c.EngineFrame(Time.deltaTime);
            }
            foreach (Component c in Running())
            {
                if (c.started)
                {
                    Send(c, "Update");
                }
            }
            ResumeCoroutines(Coroutine.Phase.Update);
            RunInvokes();
            foreach (Component c in Running())
            {
                if (c.started)
                {
                    Send(c, "LateUpdate");
                }
            }
            ResumeCoroutines(Coroutine.Phase.EndOfFrame);
            EngineHost.EndOfFrame();
            // Destroys whose time has come run only here, after LateUpdate and the end-of-frame
            // coroutines, so those coroutines still find the objects in place. Unity destroys them
            // once the Update loop is done, before rendering, and so before WaitForEndOfFrame
            // resumes.
            RunDestroys();
            SceneLoader.RunPendingLoad();
        }

        /// <summary>Start runs once, before a component's first FixedUpdate or Update.</summary>
        static void StartNew()
        {
            foreach (Component c in Running())
            {
                if (!c.started)
                {
                    c.started = true;
                    Send(c, "Start");
                }
            }
        }

        // ---- instantiate ----------------------------------------------------------------------------

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("Instantiate was given no original");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // An object that is neither a GameObject nor a Component starts here from
                // MemberwiseClone, and CloneValue then follows every field, private and unmarked
                // ones included. Unity's Instantiate carries over only serialized fields.
                Object copy = (Object)CloneValue(original, new Dictionary<object, object>(), 0, true);
                copy.NewInstanceId();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneTree(source, map);
            foreach (var pair in map.ToArray())
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            foreach (var pair in map)
            {
                (pair.Value as Component)?.EngineCloned();
            }
            clone.name = source.name + "(Clone)";
            Transform ct = clone.transform;
            if (parent != null)
            {
                ct.parentTransform = parent;
                parent.children.Add(ct);
                if (worldSpace && position == null)
                {
                    Transform st = source.transform;
                    ct.CopyLocalFrom(st);
                    ct.position = st.position;
                    ct.rotation = st.rotation;
                }
            }
            if (position != null)
            {
                ct.position = position.Value;
                ct.rotation = rotation.Value;
            }
            WakeSubtree(clone);
            return original is GameObject ? clone : (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name);
            map[source] = go;
            go.tag = source.tag;
            go.layer = source.layer;
            go.activeSelfFlag = source.activeSelfFlag;
            Transform st = source.transform;
            var t = (Transform)MemberwiseCopy(st);
            t.gameObject = go;
            t.parentTransform = null;
            t.children = new List<Transform>();
            t.NewInstanceId();
            go.components[0] = t;
            map[st] = t;
            foreach (Component c in source.components.Skip(1))
            {
                var copy = (Component)(IsEngineType(c.GetType()) ? MemberwiseCopy(c) : Activator.CreateInstance(c.GetType(), true));
                copy.gameObject = go;
                if (copy is Behaviour b)
                {
                    b.enabledFlag = ((Behaviour)c).enabledFlag;
                }
                copy.awoken = copy.started = copy.enableSent = false;
                copy.destroyed = false;
                copy.NewInstanceId();
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in st.children)
            {
                GameObject childClone = CloneTree(child.gameObject, map);
                childClone.transform.parentTransform = t;
                t.children.Add(childClone.transform);
            }
            return go;
        }

        static bool IsEngineType(Type t)
        {
            return t.Assembly == typeof(Engine).Assembly;
        }

        static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    yield return f;
                }
            }
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType))
            {
                return false;
            }
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            bool engine = IsEngineType(from.GetType());
            for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsStatic || (!engine && !Serialized(f)))
                    {
                        continue;
                    }
                    f.SetValue(to, CloneValue(f.GetValue(from), map, 1, engine));
                }
            }
        }

        static object CloneValue(object value, Dictionary<object, object> map, int depth, bool engine)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum || value is Delegate)
            {
                return value;
            }
            if (map.TryGetValue(value, out object mapped))
            {
                return mapped;
            }
            if (value is Object o && depth > 0)
            {
                return o;
            }
            if (depth > 6)
            {
                return value;
            }
            Type type = value.GetType();
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(CloneValue(array.GetValue(i), map, depth + 1, engine), i);
                }
                return copy;
            }
            if (type.IsGenericType && value is IList list && !type.IsValueType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list)
                {
                    copy.Add(CloneValue(item, map, depth + 1, engine));
                }
                return copy;
            }
            // A dictionary is copied entry by entry, so a public Dictionary field of a script
            // keeps its entries in the clone. Unity's serializer does not store dictionaries, so
            // there the clone does not get the original's entries.
            if (value is IDictionary dict)
            {
                var copy = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry e in dict)
                {
                    copy[e.Key] = CloneValue(e.Value, map, depth + 1, engine);
                }
                return copy;
            }
            // Below depth 0, a class without [Serializable] that is not an engine type is returned
            // as the same instance, so the original and the clone share it. Unity does not
            // serialize such a field, so there the clone does not get the original's values.
            bool cloneObject = depth == 0 || type.IsValueType || type.IsDefined(typeof(SerializableAttribute), false) || IsEngineType(type);
            if (!cloneObject || type.IsValueType && type.Namespace == "UnityEngine")
            {
                return value;
            }
            object clone = MemberwiseCopy(value);
            foreach (FieldInfo f in AllFields(type))
            {
                if (f.IsStatic || f.FieldType.IsPrimitive || f.FieldType == typeof(string))
                {
                    continue;
                }
                if (value is Component && (f.Name == "owner" || f.DeclaringType == typeof(Transform)))
                {
                    continue;
                }
                if (!engine && !IsEngineType(type) && !Serialized(f))
                {
                    continue;
                }
                f.SetValue(clone, CloneValue(f.GetValue(value), map, depth + 1, engine));
            }
            return clone;
        }

        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        static object MemberwiseCopy(object value)
        {
            return memberwiseClone.Invoke(value, null);
        }
    }
}
