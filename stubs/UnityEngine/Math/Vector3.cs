// Stand-in for the Unity engine: Vector3, a 3D vector/point value type.
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Vector3
    {
        public const float kEpsilon = 1E-05f;

        public float x;
        public float y;
        public float z;

        public Vector3( float x, float y, float z )
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public Vector3( float x, float y )
        {
            this.x = x;
            this.y = y;
            this.z = 0f;
        }

        public static Vector3 zero { get { return new Vector3( 0f, 0f, 0f ); } }
        public static Vector3 one { get { return new Vector3( 1f, 1f, 1f ); } }
        public static Vector3 up { get { return new Vector3( 0f, 1f, 0f ); } }
        public static Vector3 down { get { return new Vector3( 0f, -1f, 0f ); } }
        public static Vector3 left { get { return new Vector3( -1f, 0f, 0f ); } }
        public static Vector3 right { get { return new Vector3( 1f, 0f, 0f ); } }
        public static Vector3 forward { get { return new Vector3( 0f, 0f, 1f ); } }
        public static Vector3 back { get { return new Vector3( 0f, 0f, -1f ); } }

        /// <summary>
        /// Read-only in this stub, unlike Unity, whose indexer can also set a component.
        /// </summary>
        public float this[int index]
        {
            get
            {
                switch ( index )
                {
                    case 0: return x;
                    case 1: return y;
                    case 2: return z;
                    default: throw new IndexOutOfRangeException( "Invalid Vector3 index!" );
                }
            }
        }

        public float magnitude
        {
            get { return (float)Math.Sqrt( (double)x * x + (double)y * y + (double)z * z ); }
        }

        public float sqrMagnitude
        {
            get { return x * x + y * y + z * z; }
        }

        public Vector3 normalized
        {
            get { return Normalize( this ); }
        }

        public void Normalize()
        {
            this = Normalize( this );
        }

        public void Scale( Vector3 scale )
        {
            x *= scale.x;
            y *= scale.y;
            z *= scale.z;
        }

        public static Vector3 Normalize( Vector3 value )
        {
            float mag = value.magnitude;
            if ( mag > kEpsilon )
            {
                return value / mag;
            }
            return zero;
        }

        public static float Dot( Vector3 lhs, Vector3 rhs )
        {
            return lhs.x * rhs.x + lhs.y * rhs.y + lhs.z * rhs.z;
        }

        public static Vector3 Cross( Vector3 lhs, Vector3 rhs )
        {
            return new Vector3(
                lhs.y * rhs.z - lhs.z * rhs.y,
                lhs.z * rhs.x - lhs.x * rhs.z,
                lhs.x * rhs.y - lhs.y * rhs.x );
        }

        public static float Distance( Vector3 a, Vector3 b )
        {
            return ( a - b ).magnitude;
        }

        public static Vector3 Lerp( Vector3 a, Vector3 b, float t )
        {
            t = Mathf.Clamp01( t );
            return LerpUnclamped( a, b, t );
        }

        public static Vector3 LerpUnclamped( Vector3 a, Vector3 b, float t )
        {
            return new Vector3( a.x + ( b.x - a.x ) * t, a.y + ( b.y - a.y ) * t, a.z + ( b.z - a.z ) * t );
        }

        public static Vector3 MoveTowards( Vector3 current, Vector3 target, float maxDistanceDelta )
        {
            Vector3 delta = target - current;
            float dist = delta.magnitude;
            if ( dist <= maxDistanceDelta || dist == 0f )
            {
                return target;
            }
            return current + delta / dist * maxDistanceDelta;
        }

        public static Vector3 Scale( Vector3 a, Vector3 b )
        {
            return new Vector3( a.x * b.x, a.y * b.y, a.z * b.z );
        }

        public static Vector3 Min( Vector3 lhs, Vector3 rhs )
        {
            return new Vector3( Mathf.Min( lhs.x, rhs.x ), Mathf.Min( lhs.y, rhs.y ), Mathf.Min( lhs.z, rhs.z ) );
        }

        public static Vector3 Max( Vector3 lhs, Vector3 rhs )
        {
            return new Vector3( Mathf.Max( lhs.x, rhs.x ), Mathf.Max( lhs.y, rhs.y ), Mathf.Max( lhs.z, rhs.z ) );
        }

        public static Vector3 operator +( Vector3 a, Vector3 b )
        {
            return new Vector3( a.x + b.x, a.y + b.y, a.z + b.z );
        }

        public static Vector3 operator -( Vector3 a, Vector3 b )
        {
            return new Vector3( a.x - b.x, a.y - b.y, a.z - b.z );
        }

        public static Vector3 operator -( Vector3 a )
        {
            return new Vector3( -a.x, -a.y, -a.z );
        }

        public static Vector3 operator *( Vector3 a, float d )
        {
            return new Vector3( a.x * d, a.y * d, a.z * d );
        }

        public static Vector3 operator *( float d, Vector3 a )
        {
            return new Vector3( a.x * d, a.y * d, a.z * d );
        }

        public static Vector3 operator /( Vector3 a, float d )
        {
            return new Vector3( a.x / d, a.y / d, a.z / d );
        }

        public override string ToString()
        {
            return ToString( "F1" );
        }

        public string ToString( string format )
        {
            return string.Format( CultureInfo.InvariantCulture, "({0}, {1}, {2})",
                x.ToString( format, CultureInfo.InvariantCulture ),
                y.ToString( format, CultureInfo.InvariantCulture ),
                z.ToString( format, CultureInfo.InvariantCulture ) );
        }
    }
}
