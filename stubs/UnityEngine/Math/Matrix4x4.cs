// Stand-in for the Unity engine: Matrix4x4, a 4x4 transformation matrix (column vectors: M * p).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Matrix4x4
    {
        public float m00;
        public float m10;
        public float m20;
        public float m30;
        public float m01;
        public float m11;
        public float m21;
        public float m31;
        public float m02;
        public float m12;
        public float m22;
        public float m32;
        public float m03;
        public float m13;
        public float m23;
        public float m33;

        public static Matrix4x4 zero
        {
            get { return new Matrix4x4(); }
        }

        /// <summary>Element at row, column.</summary>
        public float this[int row, int column]
        {
            get { return this[row + column * 4]; }
            set { this[row + column * 4] = value; }
        }

        /// <summary>Element by index in column-major order (row + column * 4).</summary>
        public float this[int index]
        {
            get
            {
                switch ( index )
                {
                    case 0: return m00;
                    case 1: return m10;
                    case 2: return m20;
                    case 3: return m30;
                    case 4: return m01;
                    case 5: return m11;
                    case 6: return m21;
                    case 7: return m31;
                    case 8: return m02;
                    case 9: return m12;
                    case 10: return m22;
                    case 11: return m32;
                    case 12: return m03;
                    case 13: return m13;
                    case 14: return m23;
                    case 15: return m33;
                    default: throw new IndexOutOfRangeException( "Invalid matrix index!" );
                }
            }
            set
            {
                switch ( index )
                {
                    case 0: m00 = value; break;
                    case 1: m10 = value; break;
                    case 2: m20 = value; break;
                    case 3: m30 = value; break;
                    case 4: m01 = value; break;
                    case 5: m11 = value; break;
                    case 6: m21 = value; break;
                    case 7: m31 = value; break;
                    case 8: m02 = value; break;
                    case 9: m12 = value; break;
                    case 10: m22 = value; break;
                    case 11: m32 = value; break;
                    case 12: m03 = value; break;
                    case 13: m13 = value; break;
                    case 14: m23 = value; break;
                    case 15: m33 = value; break;
                    default: throw new IndexOutOfRangeException( "Invalid matrix index!" );
                }
            }
        }

        /// <summary>Translation * rotation * scale: scales, then rotates, then moves a point.</summary>
        public static Matrix4x4 TRS( Vector3 pos, Quaternion q, Vector3 s )
        {
            float x2 = q.x * 2f, y2 = q.y * 2f, z2 = q.z * 2f;
            float xx = q.x * x2, yy = q.y * y2, zz = q.z * z2;
            float xy = q.x * y2, xz = q.x * z2, yz = q.y * z2;
            float wx = q.w * x2, wy = q.w * y2, wz = q.w * z2;

            Matrix4x4 m = new Matrix4x4();
            m.m00 = ( 1f - ( yy + zz ) ) * s.x;
            m.m10 = ( xy + wz ) * s.x;
            m.m20 = ( xz - wy ) * s.x;
            m.m30 = 0f;
            m.m01 = ( xy - wz ) * s.y;
            m.m11 = ( 1f - ( xx + zz ) ) * s.y;
            m.m21 = ( yz + wx ) * s.y;
            m.m31 = 0f;
            m.m02 = ( xz + wy ) * s.z;
            m.m12 = ( yz - wx ) * s.z;
            m.m22 = ( 1f - ( xx + yy ) ) * s.z;
            m.m32 = 0f;
            m.m03 = pos.x;
            m.m13 = pos.y;
            m.m23 = pos.z;
            m.m33 = 1f;
            return m;
        }

        public static Matrix4x4 operator *( Matrix4x4 lhs, Matrix4x4 rhs )
        {
            Matrix4x4 r = new Matrix4x4();
            for ( int row = 0; row < 4; row++ )
            {
                for ( int col = 0; col < 4; col++ )
                {
                    r[row, col] = lhs[row, 0] * rhs[0, col] + lhs[row, 1] * rhs[1, col]
                        + lhs[row, 2] * rhs[2, col] + lhs[row, 3] * rhs[3, col];
                }
            }
            return r;
        }

        /// <summary>Transforms a point by the affine part (rotation, scale, translation) only.</summary>
        public Vector3 MultiplyPoint3x4( Vector3 point )
        {
            return new Vector3(
                m00 * point.x + m01 * point.y + m02 * point.z + m03,
                m10 * point.x + m11 * point.y + m12 * point.z + m13,
                m20 * point.x + m21 * point.y + m22 * point.z + m23 );
        }

        /// <summary>Transforms a direction: the upper 3x3 part, no translation.</summary>
        public Vector3 MultiplyVector( Vector3 vector )
        {
            return new Vector3(
                m00 * vector.x + m01 * vector.y + m02 * vector.z,
                m10 * vector.x + m11 * vector.y + m12 * vector.z,
                m20 * vector.x + m21 * vector.y + m22 * vector.z );
        }

        /// <summary>General 4x4 inverse; the zero matrix when the matrix is singular.</summary>
        public Matrix4x4 inverse
        {
            get
            {
                double[] inv;
                double det = Cofactors( out inv );
                if ( det == 0.0 || double.IsNaN( det ) )
                {
                    return zero;
                }
                double invDet = 1.0 / det;
                Matrix4x4 r = new Matrix4x4();
                for ( int i = 0; i < 16; i++ )
                {
                    r[i] = (float)( inv[i] * invDet );
                }
                return r;
            }
        }

        /// <summary>
        /// Fills inv with the adjugate (transposed cofactor matrix) in column-major order
        /// and returns the determinant (Laplace expansion with 2x2 sub-determinants).
        /// </summary>
        private double Cofactors( out double[] inv )
        {
            double a00 = m00, a01 = m01, a02 = m02, a03 = m03;
            double a10 = m10, a11 = m11, a12 = m12, a13 = m13;
            double a20 = m20, a21 = m21, a22 = m22, a23 = m23;
            double a30 = m30, a31 = m31, a32 = m32, a33 = m33;

            // 2x2 determinants of the top two rows (s) and bottom two rows (c).
            double s0 = a00 * a11 - a10 * a01;
            double s1 = a00 * a12 - a10 * a02;
            double s2 = a00 * a13 - a10 * a03;
            double s3 = a01 * a12 - a11 * a02;
            double s4 = a01 * a13 - a11 * a03;
            double s5 = a02 * a13 - a12 * a03;

            double c5 = a22 * a33 - a32 * a23;
            double c4 = a21 * a33 - a31 * a23;
            double c3 = a21 * a32 - a31 * a22;
            double c2 = a20 * a33 - a30 * a23;
            double c1 = a20 * a32 - a30 * a22;
            double c0 = a20 * a31 - a30 * a21;

            double det = s0 * c5 - s1 * c4 + s2 * c3 + s3 * c2 - s4 * c1 + s5 * c0;

            // Adjugate b[row, col], stored column-major as inv[row + col * 4].
            double b00 = a11 * c5 - a12 * c4 + a13 * c3;
            double b01 = -a01 * c5 + a02 * c4 - a03 * c3;
            double b02 = a31 * s5 - a32 * s4 + a33 * s3;
            double b03 = -a21 * s5 + a22 * s4 - a23 * s3;

            double b10 = -a10 * c5 + a12 * c2 - a13 * c1;
            double b11 = a00 * c5 - a02 * c2 + a03 * c1;
            double b12 = -a30 * s5 + a32 * s2 - a33 * s1;
            double b13 = a20 * s5 - a22 * s2 + a23 * s1;

            double b20 = a10 * c4 - a11 * c2 + a13 * c0;
            double b21 = -a00 * c4 + a01 * c2 - a03 * c0;
            double b22 = a30 * s4 - a31 * s2 + a33 * s0;
            double b23 = -a20 * s4 + a21 * s2 - a23 * s0;

            double b30 = -a10 * c3 + a11 * c1 - a12 * c0;
            double b31 = a00 * c3 - a01 * c1 + a02 * c0;
            double b32 = -a30 * s3 + a31 * s1 - a32 * s0;
            double b33 = a20 * s3 - a21 * s1 + a22 * s0;

            inv = new double[]
            {
                b00, b10, b20, b30,
                b01, b11, b21, b31,
                b02, b12, b22, b32,
                b03, b13, b23, b33
            };
            return det;
        }
    }
}
