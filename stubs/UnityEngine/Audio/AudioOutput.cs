// Stand-in for the Unity engine: the sound card's side of audio output (rate, block per frame, OnAudioFilterRead).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The stand-in output device: stereo at 48000 Hz. Each frame it "plays" the
    /// frame's unscaled time worth of sample frames; the scripts on an AudioSource's object get that
    /// source's block through OnAudioFilterRead(float[] data, int channels), and the scripts on an
    /// AudioListener's object get the mix of all sources, as in Unity.
    /// </summary>
    internal static class AudioOutput
    {
        internal const int Channels = 2;

        private static readonly Dictionary<Type, MethodInfo> filterMethods = new Dictionary<Type, MethodInfo>();
        private static int countedFrame = -1;
        private static int count;
        private static double carry;

        /// <summary>Set while some AudioListener has filter scripts, so sources keep their block of each frame.</summary>
        internal static bool MixWanted;

        internal const int Rate = 48000;

        /// <summary>How many output sample frames this engine frame plays (the same for every source).</summary>
        internal static int FramesThisFrame()
        {
            int frame = Time.frameCount;
            if (frame != countedFrame)
            {
                countedFrame = frame;
                double exact = carry + (double)Time.unscaledDeltaTime * Rate;
                if (exact < 0)
                {
                    exact = 0;
                }
                count = (int)Math.Floor(exact);
                carry = exact - count;
            }
            return count;
        }

        internal static void Reset()
        {
            countedFrame = -1;
            count = 0;
            carry = 0;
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
            if (filterMethods.TryGetValue(type, out found))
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
            filterMethods[type] = found;
            return found;
        }
    }
}
