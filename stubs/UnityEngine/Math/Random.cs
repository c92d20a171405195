// Stand-in for the Unity engine: Random, the process-wide seedable random number generator.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static readonly object s_lock = new object();
        private static int s_seed = Environment.TickCount;
        private static System.Random s_rng = new System.Random( s_seed );

        /// <summary>Reseeds the generator: the same seed gives the same sequence.</summary>
        public static void InitState( int seed )
        {
            lock ( s_lock )
            {
                s_seed = seed;
                s_rng = new System.Random( seed );
            }
        }

        /// <summary>A number in [0, 1], both ends included.</summary>
        public static float value
        {
            get
            {
                lock ( s_lock )
                {
                    return s_rng.Next( 0, 16777217 ) / 16777216f;
                }
            }
        }

        /// <summary>An int in [min, max): max is excluded; min when max &lt;= min.</summary>
        public static int Range( int min, int max )
        {
            if ( max <= min )
            {
                return min;
            }
            lock ( s_lock )
            {
                return (int)( min + s_rng.NextInt64( (long)max - min ) );
            }
        }

        /// <summary>A float in [min, max]: both ends included.</summary>
        public static float Range( float min, float max )
        {
            float t = value;
            if ( t >= 1f )
            {
                return max;
            }
            return min + ( max - min ) * t;
        }
    }
}
