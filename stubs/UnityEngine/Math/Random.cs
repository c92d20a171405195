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

        /// <summary>The last seed given (or the start-up one); setting it reseeds the generator.</summary>
        public static int seed
        {
            get { lock ( s_lock ) { return s_seed; } }
            set { InitState( value ); }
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

        private static float Signed()
        {
            lock ( s_lock )
            {
                return (float)( s_rng.NextDouble() * 2.0 - 1.0 );
            }
        }

        /// <summary>A uniformly distributed point inside (or on) the sphere of radius 1.</summary>
        public static Vector3 insideUnitSphere
        {
            get
            {
                while ( true )
                {
                    Vector3 p = new Vector3( Signed(), Signed(), Signed() );
                    if ( p.sqrMagnitude <= 1f )
                    {
                        return p;
                    }
                }
            }
        }

        /// <summary>A uniformly distributed point on the surface of the sphere of radius 1.</summary>
        public static Vector3 onUnitSphere
        {
            get
            {
                while ( true )
                {
                    Vector3 p = new Vector3( Signed(), Signed(), Signed() );
                    float sqr = p.sqrMagnitude;
                    if ( sqr <= 1f && sqr > 1E-06f )
                    {
                        return p / (float)Math.Sqrt( sqr );
                    }
                }
            }
        }

        /// <summary>A uniformly distributed point inside (or on) the circle of radius 1.</summary>
        public static Vector2 insideUnitCircle
        {
            get
            {
                while ( true )
                {
                    Vector2 p = new Vector2( Signed(), Signed() );
                    if ( p.sqrMagnitude <= 1f )
                    {
                        return p;
                    }
                }
            }
        }

        /// <summary>A uniformly distributed random rotation.</summary>
        public static Quaternion rotation
        {
            get
            {
                double u1, u2, u3;
                lock ( s_lock )
                {
                    u1 = s_rng.NextDouble();
                    u2 = s_rng.NextDouble();
                    u3 = s_rng.NextDouble();
                }
                double a = Math.Sqrt( 1.0 - u1 );
                double b = Math.Sqrt( u1 );
                double t1 = 2.0 * Math.PI * u2;
                double t2 = 2.0 * Math.PI * u3;
                return new Quaternion( (float)( a * Math.Sin( t1 ) ), (float)( a * Math.Cos( t1 ) ),
                    (float)( b * Math.Sin( t2 ) ), (float)( b * Math.Cos( t2 ) ) );
            }
        }

        public static Quaternion rotationUniform
        {
            get { return rotation; }
        }
    }
}
