// Stand-in for the Unity engine: Debug logging to the console and the host's log.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool isDebugBuild
        {
            get { return true; }
        }

        static void Write(string level, object message)
        {
            string line = level + (message == null ? "Null" : message.ToString());
            EngineHost.Log.Add(line);
            if (EngineHost.Echo)
            {
                Console.WriteLine(line);
            }
        }

        public static void Log(object message)
        {
            Write("", message);
        }

        public static void Log(object message, Object context)
        {
            Write("", message);
        }

        public static void LogWarning(object message)
        {
            Write("Warning: ", message);
        }

        public static void LogWarning(object message, Object context)
        {
            Write("Warning: ", message);
        }

        public static void LogError(object message)
        {
            Write("Error: ", message);
        }

        public static void LogError(object message, Object context)
        {
            Write("Error: ", message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Write("", string.Format(format, args));
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            Write("Error: ", string.Format(format, args));
        }

        public static void LogException(Exception exception)
        {
            EngineHost.Exceptions.Add(exception);
            Write("Exception: ", exception);
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f, bool depthTest = true)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f, bool depthTest = true)
        {
        }

        public static void Break()
        {
        }
    }
}
