// Stand-in for the Unity engine: the host's side of the Android stand-ins (the recorded Java calls).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        /// <summary>One call made on the Android stand-ins.</summary>
        public sealed class AndroidCall
        {
            internal AndroidCall(string className, string kind, string method, object[] args)
            {
                ClassName = className;
                Kind = kind;
                Method = method;
                Args = args;
            }

            /// <summary>The Java class, or for an object returned by a call, the call that gave it (e.g. "com.unity3d.player.UnityPlayer.currentActivity").</summary>
            public string ClassName { get; private set; }

            /// <summary>"new", "Call", "CallStatic", "GetStatic" or "JNI".</summary>
            public string Kind { get; private set; }

            /// <summary>The method or field name ("&lt;init&gt;" for a constructor).</summary>
            public string Method { get; private set; }

            public object[] Args { get; private set; }

            public override string ToString()
            {
                StringBuilder text = new StringBuilder();
                text.Append(Kind).Append(' ').Append(ClassName).Append('.').Append(Method);
                if (Kind != "GetStatic")
                {
                    text.Append('(');
                    for (int i = 0; i < Args.Length; i++)
                    {
                        if (i > 0)
                        {
                            text.Append(", ");
                        }
                        text.Append(FormatArg(Args[i]));
                    }
                    text.Append(')');
                }
                return text.ToString();
            }

            private static string FormatArg(object arg)
            {
                if (arg == null)
                {
                    return "null";
                }
                if (arg is string)
                {
                    return "\"" + arg + "\"";
                }
                IFormattable formattable = arg as IFormattable;
                return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : arg.ToString();
            }
        }

        private static readonly Dictionary<string, object> androidResults = new Dictionary<string, object>();

        /// <summary>Every call made on AndroidJavaObject, AndroidJavaClass and AndroidJNI since Start, in order.</summary>
        public static readonly List<AndroidCall> AndroidCalls = new List<AndroidCall>();

        /// <summary>Makes every later Java call or static field named member (any class) answer value instead of the default; cleared by Start.</summary>
        public static void SetAndroidResult(string member, object value)
        {
            androidResults[member] = value;
        }

        internal static void RecordAndroidCall(string className, string kind, string method, object[] args)
        {
            AndroidCall call = new AndroidCall(className, kind, method, args == null ? new object[0] : (object[])args.Clone());
            AndroidCalls.Add(call);
            Debug.Log("[Android] " + call);
        }

        internal static T AnswerAndroidCall<T>(string className, string kind, string member, object[] args)
        {
            RecordAndroidCall(className, kind, member, args);
            object value;
            if (androidResults.TryGetValue(member, out value))
            {
                if (value == null)
                {
                    return default(T);
                }
                if (value is T)
                {
                    return (T)value;
                }
                try
                {
                    return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
                }
                catch (Exception)
                {
                    return default(T);
                }
            }
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                string standsFor = className + "." + member + (kind == "GetStatic" ? "" : "()");
                return (T)(object)new AndroidJavaObject(standsFor, (AndroidJavaObject.EngineMarker)null);
            }
            return default(T);
        }

        private static void ResetAndroid()
        {
            AndroidCalls.Clear();
            androidResults.Clear();
        }
    }
}
