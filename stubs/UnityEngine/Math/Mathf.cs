// Stand-in for the Unity engine: Mathf, float math helpers and constants.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;
        public const float Deg2Rad = 0.0174532924f;
        /// <summary>
        /// Always float.Epsilon in this stub; Unity instead uses the smallest normal float on
        /// platforms that flush denormals to zero.
        /// </summary>
        public static readonly float Epsilon = float.Epsilon;

        public static float Abs( float f ) { return Math.Abs( f ); }
        public static int Abs( int value ) { return Math.Abs( value ); }

        public static float Sin( float f ) { return (float)Math.Sin( f ); }
        public static float Cos( float f ) { return (float)Math.Cos( f ); }
        public static float Tan( float f ) { return (float)Math.Tan( f ); }

        public static int FloorToInt( float f ) { return (int)Math.Floor( f ); }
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
        public static float Max( float a, float b ) { return a > b ? a : b; }
        public static int Max( int a, int b ) { return a > b ? a : b; }

        public static float Lerp( float a, float b, float t )
        {
            return a + ( b - a ) * Clamp01( t );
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
            // The clamps keep every result inside [0, 1], unlike Unity, whose PerlinNoise can
            // return values slightly below 0 or above 1; the values at given coordinates also
            // differ from Unity's.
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
