// Stand-in for the Unity engine: 4x4 transformation matrices (Matrix4x4).
using System;

namespace UnityEngine
{
    /// <summary>
    /// A 4x4 matrix acting on column vectors (the last column holds a translation). The cells are
    /// made whole when the matrix is made and never changed afterwards, so copies may share them.
    /// </summary>
    public struct Matrix4x4
    {
        private readonly float[,] cells;

        private Matrix4x4(float[,] cells)
        {
            this.cells = cells;
        }

        /// <summary>Translation, then rotation, then scale, as one matrix: T * R * S.</summary>
        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            Vector3 right = q * new Vector3(s.x, 0f, 0f);
            Vector3 up = q * new Vector3(0f, s.y, 0f);
            Vector3 forward = q * new Vector3(0f, 0f, s.z);
            return new Matrix4x4(new float[,]
            {
                { right.x, up.x, forward.x, pos.x },
                { right.y, up.y, forward.y, pos.y },
                { right.z, up.z, forward.z, pos.z },
                { 0f, 0f, 0f, 1f },
            });
        }

        /// <summary>The inverse matrix; the zero matrix when this one cannot be inverted.</summary>
        public Matrix4x4 inverse
        {
            get
            {
                // Gauss-Jordan elimination with partial pivoting, in double precision.
                double[,] a = new double[4, 8];
                for (int r = 0; r < 4; r++)
                {
                    for (int c = 0; c < 4; c++)
                    {
                        a[r, c] = cells[r, c];
                    }
                    a[r, 4 + r] = 1.0;
                }
                for (int col = 0; col < 4; col++)
                {
                    int pivot = col;
                    for (int r = col + 1; r < 4; r++)
                    {
                        if (Math.Abs(a[r, col]) > Math.Abs(a[pivot, col]))
                        {
                            pivot = r;
                        }
                    }
                    if (Math.Abs(a[pivot, col]) < 1e-20)
                    {
                        return new Matrix4x4(new float[4, 4]);
                    }
                    double p = a[pivot, col];
                    for (int c = 0; c < 8; c++)
                    {
                        double tmp = a[col, c];
                        a[col, c] = a[pivot, c] / p;
                        if (pivot != col)
                        {
                            a[pivot, c] = tmp;
                        }
                    }
                    for (int r = 0; r < 4; r++)
                    {
                        double f = a[r, col];
                        if (r == col || f == 0.0)
                        {
                            continue;
                        }
                        for (int c = 0; c < 8; c++)
                        {
                            a[r, c] -= f * a[col, c];
                        }
                    }
                }
                float[,] result = new float[4, 4];
                for (int r = 0; r < 4; r++)
                {
                    for (int c = 0; c < 4; c++)
                    {
                        result[r, c] = (float)a[r, 4 + c];
                    }
                }
                return new Matrix4x4(result);
            }
        }

        /// <summary>The point transformed by the upper 3x4 part (rotation, scale, translation).</summary>
        public Vector3 MultiplyPoint3x4(Vector3 point)
        {
            return MultiplyVector(point) + new Vector3(cells[0, 3], cells[1, 3], cells[2, 3]);
        }

        /// <summary>The direction transformed by the upper 3x3 part (no translation).</summary>
        public Vector3 MultiplyVector(Vector3 vector)
        {
            return new Vector3(
                cells[0, 0] * vector.x + cells[0, 1] * vector.y + cells[0, 2] * vector.z,
                cells[1, 0] * vector.x + cells[1, 1] * vector.y + cells[1, 2] * vector.z,
                cells[2, 0] * vector.x + cells[2, 1] * vector.y + cells[2, 2] * vector.z);
        }

        public static Matrix4x4 operator *(Matrix4x4 lhs, Matrix4x4 rhs)
        {
            float[,] res = new float[4, 4];
            for (int r = 0; r < 4; r++)
            {
                for (int c = 0; c < 4; c++)
                {
                    for (int k = 0; k < 4; k++)
                    {
                        res[r, c] += lhs.cells[r, k] * rhs.cells[k, c];
                    }
                }
            }
            return new Matrix4x4(res);
        }
    }
}
