// Stand-in for the Unity engine: Debug logging to the console and the host's log.
using System;

namespace UnityEngine
{
    public static class Debug
    {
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

        public static void LogWarning(object message)
        {
            Write("Warning: ", message);
        }

        public static void LogError(object message)
        {
            Write("Error: ", message);
        }

        public static void LogException(Exception exception)
        {
            EngineHost.Exceptions.Add(exception);
            Write("Exception: ", exception);
        }

        /// <summary>
        /// Draws nothing in this stub, unlike Unity, which draws the line in the Scene view;
        /// DrawRay likewise.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
        {
        }
    }
}
