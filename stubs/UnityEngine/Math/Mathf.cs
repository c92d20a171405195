// Stand-in for the Unity engine: Mathf, float math helpers and constants.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = 3.14159274f;
        public const float Infinity = float.PositiveInfinity;
        public const float NegativeInfinity = float.NegativeInfinity;
        public const float Deg2Rad = 0.0174532924f;
        public const float Rad2Deg = 57.29578f;
        public static readonly float Epsilon = float.Epsilon;

        public static float Abs( float f ) { return Math.Abs( f ); }
        public static int Abs( int value ) { return Math.Abs( value ); }

        public static float Sin( float f ) { return (float)Math.Sin( f ); }
        public static float Cos( float f ) { return (float)Math.Cos( f ); }
        public static float Tan( float f ) { return (float)Math.Tan( f ); }
        public static float Asin( float f ) { return (float)Math.Asin( f ); }
        public static float Acos( float f ) { return (float)Math.Acos( f ); }
        public static float Atan( float f ) { return (float)Math.Atan( f ); }
        public static float Atan2( float y, float x ) { return (float)Math.Atan2( y, x ); }
        public static float Sqrt( float f ) { return (float)Math.Sqrt( f ); }
        public static float Pow( float f, float p ) { return (float)Math.Pow( f, p ); }
        public static float Exp( float power ) { return (float)Math.Exp( power ); }
        public static float Log( float f ) { return (float)Math.Log( f ); }
        public static float Log( float f, float p ) { return (float)Math.Log( f, p ); }
        public static float Log10( float f ) { return (float)Math.Log10( f ); }

        public static float Floor( float f ) { return (float)Math.Floor( f ); }
        public static float Ceil( float f ) { return (float)Math.Ceiling( f ); }
        /// <summary>Rounds to the nearest integer; halves go to the even neighbour.</summary>
        public static float Round( float f ) { return (float)Math.Round( f, MidpointRounding.ToEven ); }
        public static int FloorToInt( float f ) { return (int)Math.Floor( f ); }
        public static int CeilToInt( float f ) { return (int)Math.Ceiling( f ); }
        /// <summary>Rounds to the nearest integer; halves go to the even neighbour (2.5 -> 2, 3.5 -> 4).</summary>
        public static int RoundToInt( float f ) { return (int)Math.Round( f, MidpointRounding.ToEven ); }

        /// <summary>1 for zero and positive values, -1 for negative ones.</summary>
        public static float Sign( float f ) { return f >= 0f ? 1f : -1f; }

        public static float Clamp( float value, float min, float max )
        {
            if ( value < min )
            {
                value = min;
            }
            else if ( value > max )
            {
                value = max;
            }
            return value;
        }

        public static int Clamp( int value, int min, int max )
        {
            if ( value < min )
            {
                value = min;
            }
            else if ( value > max )
            {
                value = max;
            }
            return value;
        }

        public static float Clamp01( float value )
        {
            if ( value < 0f )
            {
                return 0f;
            }
            if ( value > 1f )
            {
                return 1f;
            }
            return value;
        }

        public static float Min( float a, float b ) { return a < b ? a : b; }
        public static int Min( int a, int b ) { return a < b ? a : b; }
        public static float Max( float a, float b ) { return a > b ? a : b; }
        public static int Max( int a, int b ) { return a > b ? a : b; }

        public static float Min( params float[] values )
        {
            if ( values == null || values.Length == 0 )
            {
                return 0f;
            }
            float m = values[0];
            for ( int i = 1; i < values.Length; i++ )
            {
                if ( values[i] < m )
                {
                    m = values[i];
                }
            }
            return m;
        }

        public static int Min( params int[] values )
        {
            if ( values == null || values.Length == 0 )
            {
                return 0;
            }
            int m = values[0];
            for ( int i = 1; i < values.Length; i++ )
            {
                if ( values[i] < m )
                {
                    m = values[i];
                }
            }
            return m;
        }

        public static float Max( params float[] values )
        {
            if ( values == null || values.Length == 0 )
            {
                return 0f;
            }
            float m = values[0];
            for ( int i = 1; i < values.Length; i++ )
            {
                if ( values[i] > m )
                {
                    m = values[i];
                }
            }
            return m;
        }

        public static int Max( params int[] values )
        {
            if ( values == null || values.Length == 0 )
            {
                return 0;
            }
            int m = values[0];
            for ( int i = 1; i < values.Length; i++ )
            {
                if ( values[i] > m )
                {
                    m = values[i];
                }
            }
            return m;
        }

        public static float Lerp( float a, float b, float t )
        {
            return a + ( b - a ) * Clamp01( t );
        }

        public static float LerpUnclamped( float a, float b, float t )
        {
            return a + ( b - a ) * t;
        }

        /// <summary>Where value lies between a and b, as a fraction clamped to [0, 1]; 0 when a == b.</summary>
        public static float InverseLerp( float a, float b, float value )
        {
            if ( a != b )
            {
                return Clamp01( ( value - a ) / ( b - a ) );
            }
            return 0f;
        }

        public static float MoveTowards( float current, float target, float maxDelta )
        {
            if ( Math.Abs( target - current ) <= maxDelta )
            {
                return target;
            }
            return current + Sign( target - current ) * maxDelta;
        }

        /// <summary>Shortest difference between two angles in degrees, in (-180, 180].</summary>
        public static float DeltaAngle( float current, float target )
        {
            float delta = Repeat( target - current, 360f );
            if ( delta > 180f )
            {
                delta -= 360f;
            }
            return delta;
        }

        public static float LerpAngle( float a, float b, float t )
        {
            return a + DeltaAngle( a, b ) * Clamp01( t );
        }

        public static float MoveTowardsAngle( float current, float target, float maxDelta )
        {
            float delta = DeltaAngle( current, target );
            if ( -maxDelta < delta && delta < maxDelta )
            {
                return target;
            }
            return MoveTowards( current, current + delta, maxDelta );
        }

        public static bool Approximately( float a, float b )
        {
            return Math.Abs( b - a ) < Math.Max( 1E-06f * Math.Max( Math.Abs( a ), Math.Abs( b ) ), Epsilon * 8f );
        }

        /// <summary>Wraps t into [0, length].</summary>
        public static float Repeat( float t, float length )
        {
            return Clamp( t - (float)Math.Floor( t / length ) * length, 0f, length );
        }

        /// <summary>Goes 0 -> length -> 0 as t grows.</summary>
        public static float PingPong( float t, float length )
        {
            t = Repeat( t, length * 2f );
            return length - Math.Abs( t - length );
        }

        /// <summary>Interpolates from -> to with a smooth (3t^2 - 2t^3) ease at both ends; t clamped.</summary>
        public static float SmoothStep( float from, float to, float t )
        {
            t = Clamp01( t );
            t = -2f * t * t * t + 3f * t * t;
            return to * t + from * ( 1f - t );
        }

        public static bool IsPowerOfTwo( int value )
        {
            return value > 0 && ( value & ( value - 1 ) ) == 0;
        }

        public static int NextPowerOfTwo( int value )
        {
            if ( value <= 0 )
            {
                return 0;
            }
            int p = 1;
            while ( p < value && p < ( 1 << 30 ) )
            {
                p <<= 1;
            }
            return p;
        }

        public static int ClosestPowerOfTwo( int value )
        {
            int next = NextPowerOfTwo( value );
            int prev = next >> 1;
            if ( prev == 0 )
            {
                return next;
            }
            return value - prev < next - value ? prev : next;
        }

        // ---- Perlin noise: 2D gradient noise over an integer lattice, deterministic. ----

        private static readonly int[] s_perm = BuildPermutation();

        private static int[] BuildPermutation()
        {
            int[] p = new int[256];
            for ( int i = 0; i < 256; i++ )
            {
                p[i] = i;
            }
            // Fixed-seed Fisher-Yates shuffle with a xorshift generator, so every run gets the same table.
            uint state = 0x9E3779B9u;
            for ( int i = 255; i > 0; i-- )
            {
                state ^= state << 13;
                state ^= state >> 17;
                state ^= state << 5;
                int j = (int)( state % (uint)( i + 1 ) );
                int tmp = p[i];
                p[i] = p[j];
                p[j] = tmp;
            }
            int[] perm = new int[512];
            for ( int i = 0; i < 512; i++ )
            {
                perm[i] = p[i & 255];
            }
            return perm;
        }

        private static double Fade( double t )
        {
            return t * t * t * ( t * ( t * 6.0 - 15.0 ) + 10.0 );
        }

        private static double Grad( int hash, double dx, double dy )
        {
            // Eight unit gradient directions, 45 degrees apart.
            const double d = 0.70710678118654752;
            switch ( hash & 7 )
            {
                case 0: return dx;
                case 1: return -dx;
                case 2: return dy;
                case 3: return -dy;
                case 4: return ( dx + dy ) * d;
                case 5: return ( -dx + dy ) * d;
                case 6: return ( dx - dy ) * d;
                default: return ( -dx - dy ) * d;
            }
        }

        /// <summary>Smooth 2D gradient noise in [0, 1]; the same coordinates always give the same value.</summary>
        public static float PerlinNoise( float x, float y )
        {
            double fx = Math.Floor( (double)x );
            double fy = Math.Floor( (double)y );
            double dx = x - fx;
            double dy = y - fy;
            int xi = (int)( (long)fx & 255 );
            int yi = (int)( (long)fy & 255 );

            int aa = s_perm[s_perm[xi] + yi];
            int ab = s_perm[s_perm[xi] + yi + 1];
            int ba = s_perm[s_perm[xi + 1] + yi];
            int bb = s_perm[s_perm[xi + 1] + yi + 1];

            double u = Fade( dx );
            double v = Fade( dy );

            double x1 = LerpD( Grad( aa, dx, dy ), Grad( ba, dx - 1.0, dy ), u );
            double x2 = LerpD( Grad( ab, dx, dy - 1.0 ), Grad( bb, dx - 1.0, dy - 1.0 ), u );
            double n = LerpD( x1, x2, v );

            // With unit gradients |n| <= sqrt(2)/2; map to [0, 1].
            double result = 0.5 + n * 0.70710678118654752;
            if ( result < 0.0 ) result = 0.0;
            if ( result > 1.0 ) result = 1.0;
            return (float)result;
        }

        private static double LerpD( double a, double b, double t )
        {
            return a + ( b - a ) * t;
        }
    }
}
