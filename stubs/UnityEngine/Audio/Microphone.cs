// Stand-in for the Unity engine: the microphone, a stand-in device that records what the host feeds it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// One stand-in device (it answers to any device name, null or "" being the default device).
    /// Start returns a mono clip that fills as unscaled time passes, at the requested rate, with the
    /// samples the host queued with EngineHost.FeedMicrophone, and with silence once the queue is
    /// empty. A clip that is not looping ends the recording when it is full; a looping one wraps.
    /// </summary>
    public static class Microphone
    {
        private const string DeviceName = "Built-in Microphone";

        private static bool s_Recording;
        private static AudioClip s_Clip;
        private static bool s_Loop;
        private static int s_Frequency;
        private static double s_StartTime;
        private static long s_Written;
        private static readonly List<float> s_Pending = new List<float>();
        private static int s_PendingRead;

        public static string[] devices
        {
            get { return new[] { DeviceName }; }
        }

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            if (lengthSec <= 0)
            {
                Debug.LogError("Length of recording must be greater than zero seconds");
                return null;
            }
            if (frequency <= 0)
            {
                Debug.LogError("Frequency of recording must be greater than zero");
                return null;
            }
            if (s_Recording)
            {
                End(deviceName);
            }
            long length = (long)lengthSec * frequency;
            if (length > int.MaxValue)
            {
                Debug.LogError("Length of recording is too long");
                return null;
            }
            AudioClip clip = AudioClip.Create("Microphone", (int)length, 1, frequency, false);
            clip.EngineBeforeRead = Sync;
            s_Clip = clip;
            s_Loop = loop;
            s_Frequency = frequency;
            s_StartTime = Time.unscaledTime;
            s_Written = 0;
            s_Recording = true;
            return clip;
        }

        /// <summary>Stops recording; the clip keeps what was written so far.</summary>
        public static void End(string deviceName)
        {
            if (!s_Recording)
            {
                return;
            }
            Sync();
            Stop();
        }

        public static bool IsRecording(string deviceName)
        {
            Sync();
            return s_Recording;
        }

        /// <summary>The sample frame the recording writes next (0 when not recording).</summary>
        public static int GetPosition(string deviceName)
        {
            Sync();
            if (!s_Recording || s_Clip == null)
            {
                return 0;
            }
            return (int)(s_Written % s_Clip.samples);
        }

        /// <summary>Queues samples heard by the device, after writing what it heard up to now.</summary>
        internal static void Feed(float[] samples)
        {
            Sync();
            if (samples != null)
            {
                s_Pending.AddRange(samples);
            }
        }

        internal static void Reset()
        {
            Stop();
            s_Pending.Clear();
            s_PendingRead = 0;
        }

        private static void Stop()
        {
            if (s_Clip != null)
            {
                s_Clip.EngineBeforeRead = null;
            }
            s_Recording = false;
            s_Clip = null;
        }

        /// <summary>Writes into the clip every sample frame due by now.</summary>
        private static void Sync()
        {
            if (!s_Recording || s_Clip == null)
            {
                return;
            }
            long due = (long)Math.Floor((Time.unscaledTime - s_StartTime) * s_Frequency);
            int length = s_Clip.samples;
            if (!s_Loop && due > length)
            {
                due = length;
            }
            while (s_Written < due)
            {
                int count = (int)Math.Min(due - s_Written, 65536);
                float[] buffer = new float[count];
                int fromQueue = Math.Min(count, s_Pending.Count - s_PendingRead);
                if (fromQueue > 0)
                {
                    s_Pending.CopyTo(s_PendingRead, buffer, 0, fromQueue);
                    s_PendingRead += fromQueue;
                }
                s_Clip.EngineWrite(s_Written % length, buffer, count);
                s_Written += count;
            }
            if (s_PendingRead > 0 && s_PendingRead >= s_Pending.Count / 2)
            {
                s_Pending.RemoveRange(0, s_PendingRead);
                s_PendingRead = 0;
            }
            if (!s_Loop && s_Written >= length)
            {
                Stop();
            }
        }
    }
}
