// Stand-in for Managed DirectX (Microsoft.DirectX): a 4x4 matrix that computes for real, in the
// Direct3D convention (row vectors, v * M; translation in M41..M43; left-handed camera helpers).
using System;

namespace Microsoft.DirectX
{
    /// <summary>
    /// Only some of the Managed DirectX Matrix members exist here. The real struct also offers
    /// others, such as RotationZ, Transpose and the right-handed camera helpers, and code built
    /// against this stub cannot call them.
    /// </summary>
    public struct Matrix
    {
        public float M11, M12, M13, M14;
        public float M21, M22, M23, M24;
        public float M31, M32, M33, M34;
        public float M41, M42, M43, M44;

        public static Matrix Zero
        {
            get { return new Matrix(); }
        }

        public static Matrix Identity
        {
            get
            {
                Matrix m = new Matrix();
                m.M11 = 1;
                m.M22 = 1;
                m.M33 = 1;
                m.M44 = 1;
                return m;
            }
        }

        public static Matrix Translation(float x, float y, float z)
        {
            Matrix m = Identity;
            m.M41 = x;
            m.M42 = y;
            m.M43 = z;
            return m;
        }

        public static Matrix Scaling(float x, float y, float z)
        {
            Matrix m = Identity;
            m.M11 = x;
            m.M22 = y;
            m.M33 = z;
            return m;
        }

        // Positive angles turn +z toward +x, as seen from above in a left-handed space.
        public static Matrix RotationY(float angle)
        {
            float c = (float)Math.Cos(angle);
            float s = (float)Math.Sin(angle);
            Matrix m = Identity;
            m.M11 = c;
            m.M13 = -s;
            m.M31 = s;
            m.M33 = c;
            return m;
        }

        public static Matrix RotationX(float angle)
        {
            float c = (float)Math.Cos(angle);
            float s = (float)Math.Sin(angle);
            Matrix m = Identity;
            m.M22 = c;
            m.M23 = s;
            m.M32 = -s;
            m.M33 = c;
            return m;
        }

        public static Matrix Multiply(Matrix a, Matrix b)
        {
            Matrix r;
            r.M11 = a.M11 * b.M11 + a.M12 * b.M21 + a.M13 * b.M31 + a.M14 * b.M41;
            r.M12 = a.M11 * b.M12 + a.M12 * b.M22 + a.M13 * b.M32 + a.M14 * b.M42;
            r.M13 = a.M11 * b.M13 + a.M12 * b.M23 + a.M13 * b.M33 + a.M14 * b.M43;
            r.M14 = a.M11 * b.M14 + a.M12 * b.M24 + a.M13 * b.M34 + a.M14 * b.M44;
            r.M21 = a.M21 * b.M11 + a.M22 * b.M21 + a.M23 * b.M31 + a.M24 * b.M41;
            r.M22 = a.M21 * b.M12 + a.M22 * b.M22 + a.M23 * b.M32 + a.M24 * b.M42;
            r.M23 = a.M21 * b.M13 + a.M22 * b.M23 + a.M23 * b.M33 + a.M24 * b.M43;
            r.M24 = a.M21 * b.M14 + a.M22 * b.M24 + a.M23 * b.M34 + a.M24 * b.M44;
            r.M31 = a.M31 * b.M11 + a.M32 * b.M21 + a.M33 * b.M31 + a.M34 * b.M41;
            r.M32 = a.M31 * b.M12 + a.M32 * b.M22 + a.M33 * b.M32 + a.M34 * b.M42;
            r.M33 = a.M31 * b.M13 + a.M32 * b.M23 + a.M33 * b.M33 + a.M34 * b.M43;
            r.M34 = a.M31 * b.M14 + a.M32 * b.M24 + a.M33 * b.M34 + a.M34 * b.M44;
            r.M41 = a.M41 * b.M11 + a.M42 * b.M21 + a.M43 * b.M31 + a.M44 * b.M41;
            r.M42 = a.M41 * b.M12 + a.M42 * b.M22 + a.M43 * b.M32 + a.M44 * b.M42;
            r.M43 = a.M41 * b.M13 + a.M42 * b.M23 + a.M43 * b.M33 + a.M44 * b.M43;
            r.M44 = a.M41 * b.M14 + a.M42 * b.M24 + a.M43 * b.M34 + a.M44 * b.M44;
            return r;
        }

        // Gauss-Jordan elimination with partial pivoting, in double precision.
        public static Matrix Invert(Matrix source)
        {
            double[,] a = source.ToArray();
            double[,] inv = Identity.ToArray();
            for (int col = 0; col < 4; col++)
            {
                int pivot = col;
                for (int row = col + 1; row < 4; row++)
                {
                    if (Math.Abs(a[row, col]) > Math.Abs(a[pivot, col]))
                        pivot = row;
                }
                if (a[pivot, col] == 0)
                    throw new InvalidOperationException("The matrix cannot be inverted.");
                if (pivot != col)
                {
                    for (int k = 0; k < 4; k++)
                    {
                        double t = a[col, k]; a[col, k] = a[pivot, k]; a[pivot, k] = t;
                        t = inv[col, k]; inv[col, k] = inv[pivot, k]; inv[pivot, k] = t;
                    }
                }
                double p = a[col, col];
                for (int k = 0; k < 4; k++)
                {
                    a[col, k] /= p;
                    inv[col, k] /= p;
                }
                for (int row = 0; row < 4; row++)
                {
                    if (row == col)
                        continue;
                    double f = a[row, col];
                    if (f == 0)
                        continue;
                    for (int k = 0; k < 4; k++)
                    {
                        a[row, k] -= f * a[col, k];
                        inv[row, k] -= f * inv[col, k];
                    }
                }
            }
            return FromArray(inv);
        }

        // Left-handed perspective: view-space z in [zn, zf] maps to depth 0..1; fovY is vertical.
        public static Matrix PerspectiveFovLH(float fieldOfViewY, float aspectRatio, float znearPlane, float zfarPlane)
        {
            float yScale = (float)(1.0 / Math.Tan(fieldOfViewY / 2.0));
            float xScale = yScale / aspectRatio;
            Matrix m = new Matrix();
            m.M11 = xScale;
            m.M22 = yScale;
            m.M33 = zfarPlane / (zfarPlane - znearPlane);
            m.M34 = 1;
            m.M43 = -znearPlane * zfarPlane / (zfarPlane - znearPlane);
            return m;
        }

        // Left-handed view: the eye looks down +z of view space toward the target, +y is up.
        public static Matrix LookAtLH(Vector3 cameraPosition, Vector3 cameraTarget, Vector3 cameraUpVector)
        {
            Vector3 z = Vector3.Normalize(cameraTarget - cameraPosition);
            Vector3 x = Vector3.Normalize(Vector3.Cross(cameraUpVector, z));
            Vector3 y = Vector3.Cross(z, x);
            Matrix m = Identity;
            m.M11 = x.X; m.M12 = y.X; m.M13 = z.X;
            m.M21 = x.Y; m.M22 = y.Y; m.M23 = z.Y;
            m.M31 = x.Z; m.M32 = y.Z; m.M33 = z.Z;
            m.M41 = -Vector3.Dot(x, cameraPosition);
            m.M42 = -Vector3.Dot(y, cameraPosition);
            m.M43 = -Vector3.Dot(z, cameraPosition);
            return m;
        }

        public static Matrix operator *(Matrix a, Matrix b)
        {
            return Multiply(a, b);
        }

        public static Matrix operator +(Matrix a, Matrix b)
        {
            Matrix r;
            r.M11 = a.M11 + b.M11; r.M12 = a.M12 + b.M12; r.M13 = a.M13 + b.M13; r.M14 = a.M14 + b.M14;
            r.M21 = a.M21 + b.M21; r.M22 = a.M22 + b.M22; r.M23 = a.M23 + b.M23; r.M24 = a.M24 + b.M24;
            r.M31 = a.M31 + b.M31; r.M32 = a.M32 + b.M32; r.M33 = a.M33 + b.M33; r.M34 = a.M34 + b.M34;
            r.M41 = a.M41 + b.M41; r.M42 = a.M42 + b.M42; r.M43 = a.M43 + b.M43; r.M44 = a.M44 + b.M44;
            return r;
        }

        public static Matrix operator -(Matrix a, Matrix b)
        {
            Matrix r;
            r.M11 = a.M11 - b.M11; r.M12 = a.M12 - b.M12; r.M13 = a.M13 - b.M13; r.M14 = a.M14 - b.M14;
            r.M21 = a.M21 - b.M21; r.M22 = a.M22 - b.M22; r.M23 = a.M23 - b.M23; r.M24 = a.M24 - b.M24;
            r.M31 = a.M31 - b.M31; r.M32 = a.M32 - b.M32; r.M33 = a.M33 - b.M33; r.M34 = a.M34 - b.M34;
            r.M41 = a.M41 - b.M41; r.M42 = a.M42 - b.M42; r.M43 = a.M43 - b.M43; r.M44 = a.M44 - b.M44;
            return r;
        }

        public static bool operator ==(Matrix a, Matrix b)
        {
            return a.M11 == b.M11 && a.M12 == b.M12 && a.M13 == b.M13 && a.M14 == b.M14
                && a.M21 == b.M21 && a.M22 == b.M22 && a.M23 == b.M23 && a.M24 == b.M24
                && a.M31 == b.M31 && a.M32 == b.M32 && a.M33 == b.M33 && a.M34 == b.M34
                && a.M41 == b.M41 && a.M42 == b.M42 && a.M43 == b.M43 && a.M44 == b.M44;
        }

        public static bool operator !=(Matrix a, Matrix b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is Matrix && this == (Matrix)obj;
        }

        public override int GetHashCode()
        {
            return M11.GetHashCode() ^ M22.GetHashCode() ^ M33.GetHashCode() ^ M41.GetHashCode()
                ^ M42.GetHashCode() ^ M43.GetHashCode() ^ M44.GetHashCode();
        }

        private double[,] ToArray()
        {
            return new double[,]
            {
                { M11, M12, M13, M14 },
                { M21, M22, M23, M24 },
                { M31, M32, M33, M34 },
                { M41, M42, M43, M44 },
            };
        }

        private static Matrix FromArray(double[,] a)
        {
            Matrix m;
            m.M11 = (float)a[0, 0]; m.M12 = (float)a[0, 1]; m.M13 = (float)a[0, 2]; m.M14 = (float)a[0, 3];
            m.M21 = (float)a[1, 0]; m.M22 = (float)a[1, 1]; m.M23 = (float)a[1, 2]; m.M24 = (float)a[1, 3];
            m.M31 = (float)a[2, 0]; m.M32 = (float)a[2, 1]; m.M33 = (float)a[2, 2]; m.M34 = (float)a[2, 3];
            m.M41 = (float)a[3, 0]; m.M42 = (float)a[3, 1]; m.M43 = (float)a[3, 2]; m.M44 = (float)a[3, 3];
            return m;
        }
    }
}
