// Stand-in for the Unity engine: animation curves (AnimationCurve, Keyframe).
using System;
using System.Linq;

namespace UnityEngine
{
    /// <summary>One key of a curve: a value at a time, with the slopes coming in and going out.</summary>
    public struct Keyframe
    {
        public Keyframe(float time, float value) : this(time, value, 0f, 0f)
        {
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }

        public float time { get; }

        public float value { get; }

        public float inTangent { get; }

        public float outTangent { get; }
    }

    /// <summary>
    /// A curve through keys sorted by time. Between two keys it is the cubic Hermite spline with
    /// the first key's outTangent and the second key's inTangent (an infinite tangent holds the
    /// first key's value: a step). Before the first key and after the last one it holds the end value.
    /// </summary>
    [Serializable]
    public class AnimationCurve
    {
        private Keyframe[] points;

        /// <summary>The keys sorted by time (keys at the same time keep their order).</summary>
        public AnimationCurve(params Keyframe[] keys)
        {
            points = keys.OrderBy(k => k.time).ToArray();
        }

        /// <summary>The curve's value at the given time.</summary>
        public float Evaluate(float time)
        {
            int count = points.Length;
            if (count == 0)
            {
                return 0f;
            }
            if (time <= points[0].time)
            {
                return points[0].value;
            }
            if (time >= points[count - 1].time)
            {
                return points[count - 1].value;
            }

            // The segment [k0, k1] holding time: k0 is the last key at or before it.
            int hi = 1;
            while (points[hi].time <= time)
            {
                hi++;
            }
            return Hermite(points[hi - 1], points[hi], time);
        }

        private static float Hermite(Keyframe k0, Keyframe k1, float time)
        {
            float dt = k1.time - k0.time;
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
            if (timeEnd == timeStart)
            {
                return new AnimationCurve(new Keyframe(timeStart, valueStart));
            }
            float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(
                new Keyframe(timeStart, valueStart, tangent, tangent),
                new Keyframe(timeEnd, valueEnd, tangent, tangent));
        }
    }
}
