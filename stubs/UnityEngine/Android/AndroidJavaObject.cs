// Stand-in for the Unity engine: Java objects and classes on Android, which record every call made on them.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Stands for a Java object. There is no Java here: each call is recorded in EngineHost.AndroidCalls
    /// (class, member, arguments), printed with Debug.Log, and answered with the value the host set
    /// for that member (EngineHost.SetAndroidResult), else the type's default; a call answering an
    /// AndroidJavaObject gives a new recorded object standing for that result.
    /// </summary>
    public class AndroidJavaObject : IDisposable
    {
        internal sealed class EngineMarker
        {
        }

        private readonly string standsForName;

        /// <summary>Constructs a Java object of the class (recorded as the call "&lt;init&gt;").</summary>
        public AndroidJavaObject(string className, params object[] args)
        {
            standsForName = className;
            EngineHost.RecordAndroidCall(className, "new", "<init>", args);
        }

        /// <summary>An object standing for standsFor, made without a recorded call.</summary>
        internal AndroidJavaObject(string standsFor, EngineMarker marker)
        {
            standsForName = standsFor;
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return EngineHost.AnswerAndroidCall<T>(standsForName, "Call", methodName, args);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return EngineHost.AnswerAndroidCall<T>(standsForName, "CallStatic", methodName, args);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            EngineHost.RecordAndroidCall(standsForName, "CallStatic", methodName, args);
        }

        public T GetStatic<T>(string fieldName)
        {
            return EngineHost.AnswerAndroidCall<T>(standsForName, "GetStatic", fieldName, new object[0]);
        }

        /// <summary>Releases the Java reference; with no Java here there is nothing to release.</summary>
        public void Dispose()
        {
        }

        public override string ToString()
        {
            return standsForName;
        }
    }

    /// <summary>Stands for a Java class, for static calls and fields (making it records nothing).</summary>
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
            : base(className, (EngineMarker)null)
        {
        }
    }
}
