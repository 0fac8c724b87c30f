// Stand-in for the Unity engine: UnityEngine.Events (UnityAction delegates, UnityEvent with runtime and persistent listeners).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// A listener wired in the scene or prefab file: a target object and a method name (with an optional fixed argument).
    /// Instantiate remaps the target into the cloned tree, as Unity does with serialized listeners.
    /// </summary>
    [Serializable]
    internal sealed class PersistentCall
    {
        public Object target;
        public string methodName;
        public object argument;
        public bool hasArgument;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        internal List<PersistentCall> persistentCalls = new List<PersistentCall>();
        internal List<Delegate> runtimeCalls = new List<Delegate>();

        /// <summary>Removes the listeners added from code; the persistent (scene-wired) ones stay, as in Unity.</summary>
        public void RemoveAllListeners()
        {
            runtimeCalls.Clear();
        }

        internal void AddRuntime(Delegate call)
        {
            if (call != null)
            {
                runtimeCalls.Add(call);
            }
        }

        internal void RemoveRuntime(Delegate call)
        {
            runtimeCalls.RemoveAll(d => d.Equals(call));
        }

        internal void EngineAddPersistent(Object target, string methodName, object argument, bool hasArgument)
        {
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument, hasArgument = hasArgument });
        }

        /// <summary>A clone keeps the persistent listeners only: listeners added from code are not serialized.</summary>
        internal void EngineClearRuntime()
        {
            runtimeCalls = new List<Delegate>();
        }

        /// <summary>Calls the persistent listeners, then the runtime ones (a snapshot: changes made while invoking apply next time).</summary>
        internal void InvokeAll(object[] args)
        {
            foreach (PersistentCall call in persistentCalls.ToArray())
            {
                InvokePersistent(call, args);
            }
            foreach (Delegate call in runtimeCalls.ToArray())
            {
                try
                {
                    call.DynamicInvoke(args);
                }
                catch (TargetInvocationException e)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
                }
            }
        }

        static void InvokePersistent(PersistentCall call, object[] args)
        {
            if (call.target == null || string.IsNullOrEmpty(call.methodName))
            {
                return;
            }
            object[] callArgs;
            MethodInfo method;
            Type type = call.target.GetType();
            MethodInfo[] candidates = type.GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .Where(m => m.Name == call.methodName && !m.IsGenericMethod).ToArray();
            if (call.hasArgument)
            {
                method = candidates.FirstOrDefault(m => m.GetParameters().Length == 1
                    && (call.argument == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(call.argument)));
                callArgs = new[] { call.argument };
            }
            else
            {
                method = candidates.FirstOrDefault(m => m.GetParameters().Length == args.Length
                    && m.GetParameters().Select((p, i) => args[i] == null ? !p.ParameterType.IsValueType : p.ParameterType.IsInstanceOfType(args[i])).All(ok => ok));
                callArgs = args;
                if (method == null)
                {
                    method = candidates.FirstOrDefault(m => m.GetParameters().Length == 0);
                    callArgs = new object[0];
                }
            }
            if (method == null)
            {
                Debug.LogError("No public method " + call.methodName + " on " + type.Name + " fits the persistent listener");
                return;
            }
            try
            {
                method.Invoke(call.target, callArgs);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddRuntime(call);
        }

        public void RemoveListener(UnityAction call)
        {
            RemoveRuntime(call);
        }

        public void Invoke()
        {
            InvokeAll(new object[0]);
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        /// <summary>
        /// Unlike Unity's UnityEvent&lt;T0&gt;, which also has RemoveListener, this stub offers no
        /// way to remove a single listener added here; only RemoveAllListeners clears them.
        /// </summary>
        public void AddListener(UnityAction<T0> call)
        {
            AddRuntime(call);
        }

        public void Invoke(T0 arg0)
        {
            InvokeAll(new object[] { arg0 });
        }
    }
}
