// Stand-in for the Unity engine: the sound card's side of audio output (rate, block per frame, OnAudioFilterRead).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The stand-in output device: stereo at EngineHost.AudioOutputRate. Each frame it "plays" the
    /// frame's unscaled time worth of sample frames; the scripts on an AudioSource's object get that
    /// source's block through OnAudioFilterRead(float[] data, int channels), and the scripts on an
    /// AudioListener's object get the mix of all sources, as in Unity.
    /// </summary>
    internal static class AudioOutput
    {
        internal const int Channels = 2;

        private static readonly Dictionary<Type, MethodInfo> s_FilterMethods = new Dictionary<Type, MethodInfo>();
        private static int s_CountFrame = -1;
        private static int s_Count;
        private static double s_Carry;

        /// <summary>Set while some AudioListener has filter scripts, so sources keep their block of each frame.</summary>
        internal static bool MixWanted;

        internal static int Rate
        {
            get { return EngineHost.AudioOutputRate > 0 ? EngineHost.AudioOutputRate : 48000; }
        }

        /// <summary>How many output sample frames this engine frame plays (the same for every source).</summary>
        internal static int FramesThisFrame()
        {
            int frame = Time.frameCount;
            if (frame != s_CountFrame)
            {
                s_CountFrame = frame;
                double exact = s_Carry + (double)Time.unscaledDeltaTime * Rate;
                if (exact < 0)
                {
                    exact = 0;
                }
                s_Count = (int)Math.Floor(exact);
                s_Carry = exact - s_Count;
            }
            return s_Count;
        }

        internal static void Reset()
        {
            s_CountFrame = -1;
            s_Count = 0;
            s_Carry = 0;
            MixWanted = false;
        }

        /// <summary>True when an enabled script on the object declares OnAudioFilterRead(float[], int).</summary>
        internal static bool HasFilter(GameObject go)
        {
            foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
            {
                if (behaviour != null && behaviour.enabled && FindFilter(behaviour.GetType()) != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Hands data to each enabled filter script on the object in turn (each sees the previous one's changes).</summary>
        internal static void DeliverFilter(GameObject go, float[] data, int channels)
        {
            foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
            {
                if (behaviour == null || !behaviour.enabled)
                {
                    continue;
                }
                MethodInfo method = FindFilter(behaviour.GetType());
                if (method == null)
                {
                    continue;
                }
                try
                {
                    method.Invoke(behaviour, new object[] { data, channels });
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogError((e.InnerException ?? e).ToString());
                }
            }
        }

        private static MethodInfo FindFilter(Type type)
        {
            MethodInfo found;
            if (s_FilterMethods.TryGetValue(type, out found))
            {
                return found;
            }
            Type[] parameters = { typeof(float[]), typeof(int) };
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethod("OnAudioFilterRead", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, parameters, null);
                if (found != null)
                {
                    break;
                }
            }
            s_FilterMethods[type] = found;
            return found;
        }
    }
}
