// Stand-in for the Unity engine: Gradient, colour and alpha keys blended linearly over time 0..1.
using System;
using System.Linq;

namespace UnityEngine
{
    [Serializable]
    public class Gradient
    {
        private GradientColorKey[] m_ColorKeys;
        private GradientAlphaKey[] m_AlphaKeys;

        /// <summary>A white, opaque gradient: white keys at 0 and 1, alpha 1 at 0 and 1.</summary>
        public Gradient()
        {
            m_ColorKeys = new GradientColorKey[]
            {
                new GradientColorKey( Color.white, 0f ),
                new GradientColorKey( Color.white, 1f )
            };
            m_AlphaKeys = new GradientAlphaKey[]
            {
                new GradientAlphaKey( 1f, 0f ),
                new GradientAlphaKey( 1f, 1f )
            };
        }

        // Keys in time order; keys at the same time keep the order they were given in.
        public void SetKeys( GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys )
        {
            m_ColorKeys = ( colorKeys ?? new GradientColorKey[0] ).OrderBy( k => k.time ).ToArray();
            m_AlphaKeys = ( alphaKeys ?? new GradientAlphaKey[0] ).OrderBy( k => k.time ).ToArray();
        }

        /// <summary>
        /// The colour at time: RGB interpolated linearly between the colour keys around it, alpha
        /// between the alpha keys around it; before the first key / after the last, that key's value.
        /// </summary>
        public Color Evaluate( float time )
        {
            Color c = Blend( m_ColorKeys, k => k.time, k => k.color, Color.LerpUnclamped, time, Color.white );
            c.a = Blend( m_AlphaKeys, k => k.time, k => k.alpha, ( a, b, t ) => a + ( b - a ) * t, time, 1f );
            return c;
        }

        // The value at time between the two keys around it; without keys, `none`.
        private static T Blend<K, T>( K[] keys, Func<K, float> timeOf, Func<K, T> valueOf, Func<T, T, float, T> lerp, float time, T none )
        {
            int n = keys.Length;
            if ( n == 0 )
            {
                return none;
            }
            if ( time <= timeOf( keys[0] ) )
            {
                return valueOf( keys[0] );
            }
            if ( time >= timeOf( keys[n - 1] ) )
            {
                return valueOf( keys[n - 1] );
            }
            int i = 1;
            while ( i < n - 1 && timeOf( keys[i] ) < time )
            {
                i++;
            }
            float span = timeOf( keys[i] ) - timeOf( keys[i - 1] );
            float t = span > 0f ? ( time - timeOf( keys[i - 1] ) ) / span : 1f;
            return lerp( valueOf( keys[i - 1] ), valueOf( keys[i] ), t );
        }
    }
}
