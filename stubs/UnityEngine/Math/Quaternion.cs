// Stand-in for the Unity engine: Quaternion, a unit quaternion representing a rotation.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion( float x, float y, float z, float w )
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity { get { return new Quaternion( 0f, 0f, 0f, 1f ); } }

        /// <summary>The rotation as Euler angles in degrees, each in [0, 360): the inverse of Euler (Z, then X, then Y).</summary>
        public Vector3 eulerAngles
        {
            // Read-only in this stub, unlike Unity, where eulerAngles also has a setter that
            // rebuilds the rotation from the given angles.
            get { return ToEulerDegrees( this ); }
        }

        public static Quaternion Normalize( Quaternion q )
        {
            double mag = Math.Sqrt( (double)q.x * q.x + (double)q.y * q.y + (double)q.z * q.z + (double)q.w * q.w );
            if ( mag < Mathf.Epsilon )
            {
                return identity;
            }
            return new Quaternion( (float)( q.x / mag ), (float)( q.y / mag ), (float)( q.z / mag ), (float)( q.w / mag ) );
        }

        /// <summary>Rotation of z degrees around the z axis, then x around the x axis, then y around the y axis.</summary>
        public static Quaternion Euler( float x, float y, float z )
        {
            double hx = x * Math.PI / 360.0;
            double hy = y * Math.PI / 360.0;
            double hz = z * Math.PI / 360.0;
            double sx = Math.Sin( hx ), cx = Math.Cos( hx );
            double sy = Math.Sin( hy ), cy = Math.Cos( hy );
            double sz = Math.Sin( hz ), cz = Math.Cos( hz );

            // qY * qX * qZ with qX = (sx,0,0,cx), qY = (0,sy,0,cy), qZ = (0,0,sz,cz).
            double qw = cy * cx * cz + sy * sx * sz;
            double qx = cy * sx * cz + sy * cx * sz;
            double qy = sy * cx * cz - cy * sx * sz;
            double qz = cy * cx * sz - sy * sx * cz;
            return new Quaternion( (float)qx, (float)qy, (float)qz, (float)qw );
        }

        public static Quaternion Euler( Vector3 euler )
        {
            return Euler( euler.x, euler.y, euler.z );
        }

        private static Vector3 ToEulerDegrees( Quaternion q )
        {
            double qx = q.x, qy = q.y, qz = q.z, qw = q.w;
            double norm = qx * qx + qy * qy + qz * qz + qw * qw;
            if ( norm < 1E-20 )
            {
                return Vector3.zero;
            }
            double s = 2.0 / norm;

            // Rotation matrix entries needed for R = Ry * Rx * Rz.
            double m00 = 1.0 - s * ( qy * qy + qz * qz );
            double m02 = s * ( qx * qz + qw * qy );
            double m10 = s * ( qx * qy + qw * qz );
            double m11 = 1.0 - s * ( qx * qx + qz * qz );
            double m12 = s * ( qy * qz - qw * qx );
            double m20 = s * ( qx * qz - qw * qy );
            double m22 = 1.0 - s * ( qx * qx + qy * qy );

            double cosX = Math.Sqrt( m02 * m02 + m22 * m22 );
            double ex = Math.Atan2( -m12, cosX );
            double ey;
            double ez;
            if ( cosX > 1E-6 )
            {
                ey = Math.Atan2( m02, m22 );
                ez = Math.Atan2( m10, m11 );
            }
            else
            {
                // Gimbal lock (x = +-90): only y - z (or y + z) is defined; put it all in y.
                ey = Math.Atan2( -m20, m00 );
                ez = 0.0;
            }
            return new Vector3( WrapDegrees( ex ), WrapDegrees( ey ), WrapDegrees( ez ) );
        }

        private static float WrapDegrees( double radians )
        {
            double deg = radians * ( 180.0 / Math.PI );
            deg %= 360.0;
            if ( deg < 0.0 )
            {
                deg += 360.0;
            }
            float f = (float)deg;
            if ( f >= 360f )
            {
                f -= 360f;
            }
            if ( f == 0f )
            {
                f = 0f; // no negative zero
            }
            return f;
        }

        public static Quaternion AngleAxis( float angle, Vector3 axis )
        {
            double mag = Math.Sqrt( (double)axis.x * axis.x + (double)axis.y * axis.y + (double)axis.z * axis.z );
            if ( mag < 1E-06 )
            {
                return identity;
            }
            double half = angle * Math.PI / 360.0;
            double s = Math.Sin( half ) / mag;
            return new Quaternion( (float)( axis.x * s ), (float)( axis.y * s ), (float)( axis.z * s ), (float)Math.Cos( half ) );
        }

        /// <summary>Rotation whose forward (z) axis points along forward and whose up (y) axis is as close to upwards as possible.</summary>
        public static Quaternion LookRotation( Vector3 forward, Vector3 upwards )
        {
            Vector3 zAxis = forward.normalized;
            if ( zAxis.sqrMagnitude < 0.5f )
            {
                // A zero forward gives identity here with no message; Unity also returns identity
                // but logs that the look rotation viewing vector is zero.
                return identity;
            }
            Vector3 xAxis = Vector3.Cross( upwards, zAxis );
            if ( xAxis.sqrMagnitude < 1E-12f )
            {
                // upwards is zero or parallel to forward: any rotation taking forward onto zAxis will do.
                return FromToRotation( Vector3.forward, zAxis );
            }
            xAxis.Normalize();
            Vector3 yAxis = Vector3.Cross( zAxis, xAxis );
            return FromBasis( xAxis, yAxis, zAxis );
        }

        public static Quaternion LookRotation( Vector3 forward )
        {
            return LookRotation( forward, Vector3.up );
        }

        /// <summary>Quaternion of the rotation matrix whose columns are the given orthonormal axes.</summary>
        internal static Quaternion FromBasis( Vector3 xAxis, Vector3 yAxis, Vector3 zAxis )
        {
            double m00 = xAxis.x, m10 = xAxis.y, m20 = xAxis.z;
            double m01 = yAxis.x, m11 = yAxis.y, m21 = yAxis.z;
            double m02 = zAxis.x, m12 = zAxis.y, m22 = zAxis.z;
            double trace = m00 + m11 + m22;
            double qx, qy, qz, qw;
            if ( trace > 0.0 )
            {
                double s = Math.Sqrt( trace + 1.0 ) * 2.0;
                qw = 0.25 * s;
                qx = ( m21 - m12 ) / s;
                qy = ( m02 - m20 ) / s;
                qz = ( m10 - m01 ) / s;
            }
            else if ( m00 > m11 && m00 > m22 )
            {
                double s = Math.Sqrt( 1.0 + m00 - m11 - m22 ) * 2.0;
                qw = ( m21 - m12 ) / s;
                qx = 0.25 * s;
                qy = ( m01 + m10 ) / s;
                qz = ( m02 + m20 ) / s;
            }
            else if ( m11 > m22 )
            {
                double s = Math.Sqrt( 1.0 + m11 - m00 - m22 ) * 2.0;
                qw = ( m02 - m20 ) / s;
                qx = ( m01 + m10 ) / s;
                qy = 0.25 * s;
                qz = ( m12 + m21 ) / s;
            }
            else
            {
                double s = Math.Sqrt( 1.0 + m22 - m00 - m11 ) * 2.0;
                qw = ( m10 - m01 ) / s;
                qx = ( m02 + m20 ) / s;
                qy = ( m12 + m21 ) / s;
                qz = 0.25 * s;
            }
            return Normalize( new Quaternion( (float)qx, (float)qy, (float)qz, (float)qw ) );
        }

        /// <summary>Shortest rotation taking the direction fromDirection onto toDirection.</summary>
        public static Quaternion FromToRotation( Vector3 fromDirection, Vector3 toDirection )
        {
            Vector3 from = fromDirection.normalized;
            Vector3 to = toDirection.normalized;
            if ( from.sqrMagnitude < 0.5f || to.sqrMagnitude < 0.5f )
            {
                return identity;
            }
            float dot = Vector3.Dot( from, to );
            if ( dot < -0.999999f )
            {
                // Opposite directions: half a turn around any axis perpendicular to from.
                Vector3 axis = Vector3.Cross( Vector3.right, from );
                if ( axis.sqrMagnitude < 1E-06f )
                {
                    axis = Vector3.Cross( Vector3.up, from );
                }
                return AngleAxis( 180f, axis );
            }
            Vector3 c = Vector3.Cross( from, to );
            return Normalize( new Quaternion( c.x, c.y, c.z, 1f + dot ) );
        }

        public static Quaternion Inverse( Quaternion rotation )
        {
            float n = Dot( rotation, rotation );
            if ( n < Mathf.Epsilon )
            {
                return identity;
            }
            return new Quaternion( -rotation.x / n, -rotation.y / n, -rotation.z / n, rotation.w / n );
        }

        public static float Dot( Quaternion a, Quaternion b )
        {
            return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
        }

        public static Quaternion Lerp( Quaternion a, Quaternion b, float t )
        {
            return LerpUnclamped( a, b, Mathf.Clamp01( t ) );
        }

        public static Quaternion LerpUnclamped( Quaternion a, Quaternion b, float t )
        {
            if ( Dot( a, b ) < 0f )
            {
                b = new Quaternion( -b.x, -b.y, -b.z, -b.w );
            }
            float u = 1f - t;
            return Normalize( new Quaternion( a.x * u + b.x * t, a.y * u + b.y * t, a.z * u + b.z * t, a.w * u + b.w * t ) );
        }

        public static Quaternion operator *( Quaternion lhs, Quaternion rhs )
        {
            return new Quaternion(
                lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
                lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
                lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
                lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z );
        }

        /// <summary>Rotates the point (vector) by the rotation.</summary>
        public static Vector3 operator *( Quaternion rotation, Vector3 point )
        {
            float x2 = rotation.x * 2f;
            float y2 = rotation.y * 2f;
            float z2 = rotation.z * 2f;
            float xx = rotation.x * x2;
            float yy = rotation.y * y2;
            float zz = rotation.z * z2;
            float xy = rotation.x * y2;
            float xz = rotation.x * z2;
            float yz = rotation.y * z2;
            float wx = rotation.w * x2;
            float wy = rotation.w * y2;
            float wz = rotation.w * z2;
            return new Vector3(
                ( 1f - ( yy + zz ) ) * point.x + ( xy - wz ) * point.y + ( xz + wy ) * point.z,
                ( xy + wz ) * point.x + ( 1f - ( xx + zz ) ) * point.y + ( yz - wx ) * point.z,
                ( xz - wy ) * point.x + ( yz + wx ) * point.y + ( 1f - ( xx + yy ) ) * point.z );
        }
    }
}
