// Stand-in for the Unity engine: animation curves (AnimationCurve, Keyframe, WrapMode).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>How a curve is read before its first key or after its last one.</summary>
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Clamp = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }

    /// <summary>One key of a curve: a value at a time, with the slopes coming in and going out.</summary>
    public struct Keyframe
    {
        private float m_Time;
        private float m_Value;
        private float m_InTangent;
        private float m_OutTangent;

        public Keyframe(float time, float value)
        {
            m_Time = time;
            m_Value = value;
            m_InTangent = 0f;
            m_OutTangent = 0f;
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            m_Time = time;
            m_Value = value;
            m_InTangent = inTangent;
            m_OutTangent = outTangent;
        }

        public float time
        {
            get { return m_Time; }
            set { m_Time = value; }
        }

        public float value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }

        public float inTangent
        {
            get { return m_InTangent; }
            set { m_InTangent = value; }
        }

        public float outTangent
        {
            get { return m_OutTangent; }
            set { m_OutTangent = value; }
        }
    }

    /// <summary>
    /// A curve through keys sorted by time. Between two keys it is the cubic Hermite spline with
    /// the first key's outTangent and the second key's inTangent (an infinite tangent holds the
    /// first key's value: a step). Outside the keys, preWrapMode and postWrapMode decide: Loop
    /// repeats, PingPong bounces, anything else holds the end value.
    /// </summary>
    [Serializable]
    public class AnimationCurve
    {
        private List<Keyframe> m_Keys = new List<Keyframe>();
        private WrapMode m_PreWrapMode = WrapMode.ClampForever;
        private WrapMode m_PostWrapMode = WrapMode.ClampForever;

        public AnimationCurve()
        {
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            SetKeys(keys);
        }

        /// <summary>A copy of the keys; setting it replaces them (sorted by time).</summary>
        public Keyframe[] keys
        {
            get { return m_Keys.ToArray(); }
            set { SetKeys(value); }
        }

        public int length { get { return m_Keys.Count; } }

        public Keyframe this[int index]
        {
            get { return m_Keys[index]; }
        }

        public WrapMode preWrapMode
        {
            get { return m_PreWrapMode; }
            set { m_PreWrapMode = value; }
        }

        public WrapMode postWrapMode
        {
            get { return m_PostWrapMode; }
            set { m_PostWrapMode = value; }
        }

        private void SetKeys(Keyframe[] keys)
        {
            m_Keys = new List<Keyframe>(keys ?? new Keyframe[0]);
            // Stable sort by time.
            List<KeyValuePair<int, Keyframe>> indexed = new List<KeyValuePair<int, Keyframe>>();
            for (int i = 0; i < m_Keys.Count; i++)
            {
                indexed.Add(new KeyValuePair<int, Keyframe>(i, m_Keys[i]));
            }
            indexed.Sort((a, b) =>
            {
                int c = a.Value.time.CompareTo(b.Value.time);
                return c != 0 ? c : a.Key.CompareTo(b.Key);
            });
            m_Keys.Clear();
            foreach (KeyValuePair<int, Keyframe> pair in indexed)
            {
                m_Keys.Add(pair.Value);
            }
        }

        /// <summary>
        /// Adds a key with smooth tangents (the slope through its neighbours); returns its index, or
        /// -1 when a key already sits at that time.
        /// </summary>
        public int AddKey(float time, float value)
        {
            int index = AddKey(new Keyframe(time, value));
            if (index >= 0)
            {
                float tangent = SmoothTangent(index);
                Keyframe k = m_Keys[index];
                k.inTangent = tangent;
                k.outTangent = tangent;
                m_Keys[index] = k;
            }
            return index;
        }

        /// <summary>Adds the key as given; returns its index, or -1 when a key already sits at that time.</summary>
        public int AddKey(Keyframe key)
        {
            int index = 0;
            while (index < m_Keys.Count && m_Keys[index].time < key.time)
            {
                index++;
            }
            if (index < m_Keys.Count && m_Keys[index].time == key.time)
            {
                return -1;
            }
            m_Keys.Insert(index, key);
            return index;
        }

        private float SmoothTangent(int index)
        {
            int count = m_Keys.Count;
            if (count < 2)
            {
                return 0f;
            }
            Keyframe prev = m_Keys[Math.Max(0, index - 1)];
            Keyframe next = m_Keys[Math.Min(count - 1, index + 1)];
            float dt = next.time - prev.time;
            if (dt == 0f)
            {
                return 0f;
            }
            return (next.value - prev.value) / dt;
        }

        /// <summary>The curve's value at the given time.</summary>
        public float Evaluate(float time)
        {
            int count = m_Keys.Count;
            if (count == 0)
            {
                return 0f;
            }
            if (count == 1)
            {
                return m_Keys[0].value;
            }

            Keyframe first = m_Keys[0];
            Keyframe last = m_Keys[count - 1];
            float start = first.time;
            float span = last.time - start;

            if (time < start)
            {
                if (span <= 0f)
                {
                    return first.value;
                }
                if (m_PreWrapMode == WrapMode.Loop)
                {
                    time = start + Mathf.Repeat(time - start, span);
                }
                else if (m_PreWrapMode == WrapMode.PingPong)
                {
                    time = start + Mathf.PingPong(time - start, span);
                }
                else
                {
                    return first.value;
                }
            }
            else if (time > last.time)
            {
                if (span <= 0f)
                {
                    return last.value;
                }
                if (m_PostWrapMode == WrapMode.Loop)
                {
                    time = start + Mathf.Repeat(time - start, span);
                }
                else if (m_PostWrapMode == WrapMode.PingPong)
                {
                    time = start + Mathf.PingPong(time - start, span);
                }
                else
                {
                    return last.value;
                }
            }

            // The segment [k0, k1] holding time: k0 is the last key at or before it.
            int hi = 1;
            while (hi < count - 1 && m_Keys[hi].time <= time)
            {
                hi++;
            }
            Keyframe k0 = m_Keys[hi - 1];
            Keyframe k1 = m_Keys[hi];
            if (time >= k1.time)
            {
                return k1.value;
            }
            return Hermite(k0, k1, time);
        }

        private static float Hermite(Keyframe k0, Keyframe k1, float time)
        {
            float dt = k1.time - k0.time;
            if (dt <= 0f)
            {
                return k0.value;
            }
            float m0 = k0.outTangent;
            float m1 = k1.inTangent;
            if (float.IsInfinity(m0) || float.IsInfinity(m1))
            {
                return k0.value;
            }
            double s = (time - k0.time) / (double)dt;
            double s2 = s * s;
            double s3 = s2 * s;
            double h00 = 2.0 * s3 - 3.0 * s2 + 1.0;
            double h10 = s3 - 2.0 * s2 + s;
            double h01 = -2.0 * s3 + 3.0 * s2;
            double h11 = s3 - s2;
            return (float)(h00 * k0.value + h10 * dt * m0 + h01 * k1.value + h11 * dt * m1);
        }

        /// <summary>A straight line from (timeStart, valueStart) to (timeEnd, valueEnd).</summary>
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float tangent = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
            if (timeEnd == timeStart)
            {
                return new AnimationCurve(new Keyframe(timeStart, valueStart, tangent, tangent));
            }
            return new AnimationCurve(
                new Keyframe(timeStart, valueStart, tangent, tangent),
                new Keyframe(timeEnd, valueEnd, tangent, tangent));
        }

        /// <summary>An S-curve from (timeStart, valueStart) to (timeEnd, valueEnd), flat at both ends.</summary>
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeEnd == timeStart)
            {
                return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f));
            }
            return new AnimationCurve(
                new Keyframe(timeStart, valueStart, 0f, 0f),
                new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }
    }
}
