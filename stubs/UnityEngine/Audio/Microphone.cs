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
        private static bool recording;
        private static AudioClip recordingClip;
        private static bool looping;
        private static int rate;
        private static double startTime;
        private static long written;
        private static readonly List<float> pending = new List<float>();
        private static int pendingRead;

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            if (recording)
            {
                End(deviceName);
            }
            AudioClip clip = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
            clip.EngineBeforeRead = Sync;
            recordingClip = clip;
            looping = loop;
            rate = frequency;
            startTime = Time.unscaledTime;
            written = 0;
            recording = true;
            return clip;
        }

        /// <summary>Stops recording; the clip keeps what was written so far.</summary>
        public static void End(string deviceName)
        {
            if (!recording)
            {
                return;
            }
            Sync();
            Stop();
        }

        public static bool IsRecording(string deviceName)
        {
            Sync();
            return recording;
        }

        /// <summary>Queues samples heard by the device, after writing what it heard up to now.</summary>
        internal static void Feed(float[] samples)
        {
            Sync();
            if (samples != null)
            {
                pending.AddRange(samples);
            }
        }

        internal static void Reset()
        {
            Stop();
            pending.Clear();
            pendingRead = 0;
        }

        private static void Stop()
        {
            if (recordingClip != null)
            {
                recordingClip.EngineBeforeRead = null;
            }
            recording = false;
            recordingClip = null;
        }

        /// <summary>Writes into the clip every sample frame due by now.</summary>
        private static void Sync()
        {
            if (!recording || recordingClip == null)
            {
                return;
            }
            long due = (long)Math.Floor((Time.unscaledTime - startTime) * rate);
            int length = recordingClip.samples;
            if (!looping && due > length)
            {
                due = length;
            }
            while (written < due)
            {
                int count = (int)Math.Min(due - written, 65536);
                float[] buffer = new float[count];
                int fromQueue = Math.Min(count, pending.Count - pendingRead);
                if (fromQueue > 0)
                {
                    pending.CopyTo(pendingRead, buffer, 0, fromQueue);
                    pendingRead += fromQueue;
                }
                recordingClip.EngineWrite(written % length, buffer, count);
                written += count;
            }
            if (pendingRead > 0 && pendingRead >= pending.Count / 2)
            {
                pending.RemoveRange(0, pendingRead);
                pendingRead = 0;
            }
            if (!looping && written >= length)
            {
                Stop();
            }
        }
    }
}
