// Stand-in for the Unity engine: random numbers (UnityEngine.Random) from a seedable System.Random.
using System;

namespace UnityEngine
{
    /// <summary>The engine's shared random number generator.</summary>
    public static class Random
    {
        private static System.Random generator = new System.Random();

        /// <summary>Reseeds the generator, so that a run or a test repeats its draws.</summary>
        internal static void Reset(int seed)
        {
            generator = new System.Random(seed);
        }

        /// <summary>A float from 0 to 1, both included.</summary>
        public static float value
        {
            get { return (float)(generator.Next() / (double)(int.MaxValue - 1)); }
        }

        /// <summary>A float from min to max, both included.</summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        /// <summary>An int from min (included) to max (excluded); min when max equals min.</summary>
        public static int Range(int min, int max)
        {
            if (max > min)
            {
                return (int)(min + (long)(generator.NextDouble() * ((long)max - min)));
            }
            if (max == min)
            {
                return min;
            }
            // Reversed bounds: from max (excluded) to min (included).
            return (int)(min - (long)(generator.NextDouble() * ((long)min - max)));
        }

        /// <summary>A point on the sphere of radius 1, spread evenly over its surface.</summary>
        public static Vector3 onUnitSphere
        {
            get
            {
                double z = 2.0 * generator.NextDouble() - 1.0;
                double angle = generator.NextDouble() * 2.0 * Math.PI;
                double r = Math.Sqrt(Math.Max(0.0, 1.0 - z * z));
                return new Vector3((float)(r * Math.Cos(angle)), (float)(r * Math.Sin(angle)), (float)z);
            }
        }

        /// <summary>A rotation drawn evenly from all rotations.</summary>
        public static Quaternion rotationUniform
        {
            get
            {
                double u1 = generator.NextDouble();
                double u2 = generator.NextDouble() * 2.0 * Math.PI;
                double u3 = generator.NextDouble() * 2.0 * Math.PI;
                double a = Math.Sqrt(1.0 - u1);
                double b = Math.Sqrt(u1);
                return new Quaternion(
                    (float)(a * Math.Sin(u2)),
                    (float)(a * Math.Cos(u2)),
                    (float)(b * Math.Sin(u3)),
                    (float)(b * Math.Cos(u3)));
            }
        }
    }
}
