// Stand-in for the Unity engine: Vector2, a 2D vector/point value type.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2( float x, float y )
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero { get { return new Vector2( 0f, 0f ); } }
        public static Vector2 one { get { return new Vector2( 1f, 1f ); } }
        public static Vector2 right { get { return new Vector2( 1f, 0f ); } }

        public float magnitude
        {
            get { return (float)Math.Sqrt( (double)x * x + (double)y * y ); }
        }

        public float sqrMagnitude
        {
            get { return x * x + y * y; }
        }

        public static float Dot( Vector2 lhs, Vector2 rhs )
        {
            return lhs.x * rhs.x + lhs.y * rhs.y;
        }

        /// <summary>Unsigned angle in degrees (0..180) between two vectors; 0 when either is (nearly) zero.</summary>
        public static float Angle( Vector2 from, Vector2 to )
        {
            double denominator = Math.Sqrt( (double)from.sqrMagnitude * to.sqrMagnitude );
            if ( denominator < 1E-15 )
            {
                return 0f;
            }
            double cos = Dot( from, to ) / denominator;
            if ( cos > 1.0 ) cos = 1.0;
            if ( cos < -1.0 ) cos = -1.0;
            return (float)( Math.Acos( cos ) * ( 180.0 / Math.PI ) );
        }

        public static Vector2 Lerp( Vector2 a, Vector2 b, float t )
        {
            t = Mathf.Clamp01( t );
            return LerpUnclamped( a, b, t );
        }

        public static Vector2 LerpUnclamped( Vector2 a, Vector2 b, float t )
        {
            return new Vector2( a.x + ( b.x - a.x ) * t, a.y + ( b.y - a.y ) * t );
        }

        public static Vector2 Scale( Vector2 a, Vector2 b )
        {
            return new Vector2( a.x * b.x, a.y * b.y );
        }

        public static implicit operator Vector2( Vector3 v )
        {
            return new Vector2( v.x, v.y );
        }

        public static implicit operator Vector3( Vector2 v )
        {
            return new Vector3( v.x, v.y, 0f );
        }

        public static Vector2 operator +( Vector2 a, Vector2 b )
        {
            return new Vector2( a.x + b.x, a.y + b.y );
        }

        public static Vector2 operator -( Vector2 a, Vector2 b )
        {
            return new Vector2( a.x - b.x, a.y - b.y );
        }

        public static Vector2 operator *( Vector2 a, float d )
        {
            return new Vector2( a.x * d, a.y * d );
        }

        public static bool operator ==( Vector2 lhs, Vector2 rhs )
        {
            return ( lhs - rhs ).sqrMagnitude < 9.99999944E-11f;
        }

        public static bool operator !=( Vector2 lhs, Vector2 rhs )
        {
            return !( lhs == rhs );
        }

        public override bool Equals( object other )
        {
            return other is Vector2 && Equals( (Vector2)other );
        }

        public bool Equals( Vector2 other )
        {
            return x.Equals( other.x ) && y.Equals( other.y );
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() ^ ( y.GetHashCode() << 2 );
        }
    }
}
