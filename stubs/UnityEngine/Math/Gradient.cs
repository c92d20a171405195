// Stand-in for the Unity engine: Gradient, colour and alpha keys blended linearly over time 0..1.
using System;
using System.Collections.Generic;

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

        public void SetKeys( GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys )
        {
            m_ColorKeys = SortedColorKeys( colorKeys );
            m_AlphaKeys = SortedAlphaKeys( alphaKeys );
        }

        private static GradientColorKey[] SortedColorKeys( GradientColorKey[] keys )
        {
            List<GradientColorKey> list = new List<GradientColorKey>( keys ?? new GradientColorKey[0] );
            StableSort( list, k => k.time );
            return list.ToArray();
        }

        private static GradientAlphaKey[] SortedAlphaKeys( GradientAlphaKey[] keys )
        {
            List<GradientAlphaKey> list = new List<GradientAlphaKey>( keys ?? new GradientAlphaKey[0] );
            StableSort( list, k => k.time );
            return list.ToArray();
        }

        private static void StableSort<T>( List<T> list, Func<T, float> timeOf )
        {
            // Insertion sort: stable, and key lists are short.
            for ( int i = 1; i < list.Count; i++ )
            {
                T item = list[i];
                int j = i - 1;
                while ( j >= 0 && timeOf( list[j] ) > timeOf( item ) )
                {
                    list[j + 1] = list[j];
                    j--;
                }
                list[j + 1] = item;
            }
        }

        /// <summary>
        /// The colour at time: RGB interpolated linearly between the colour keys around it, alpha
        /// between the alpha keys around it; before the first key / after the last, that key's value.
        /// </summary>
        public Color Evaluate( float time )
        {
            float r = 1f, g = 1f, b = 1f, a = 1f;

            int n = m_ColorKeys.Length;
            if ( n > 0 )
            {
                Color c;
                if ( time <= m_ColorKeys[0].time )
                {
                    c = m_ColorKeys[0].color;
                }
                else if ( time >= m_ColorKeys[n - 1].time )
                {
                    c = m_ColorKeys[n - 1].color;
                }
                else
                {
                    int i = 1;
                    while ( i < n - 1 && m_ColorKeys[i].time < time )
                    {
                        i++;
                    }
                    GradientColorKey k0 = m_ColorKeys[i - 1];
                    GradientColorKey k1 = m_ColorKeys[i];
                    float span = k1.time - k0.time;
                    float t = span > 0f ? ( time - k0.time ) / span : 1f;
                    c = Color.LerpUnclamped( k0.color, k1.color, t );
                }
                r = c.r;
                g = c.g;
                b = c.b;
            }

            int m = m_AlphaKeys.Length;
            if ( m > 0 )
            {
                if ( time <= m_AlphaKeys[0].time )
                {
                    a = m_AlphaKeys[0].alpha;
                }
                else if ( time >= m_AlphaKeys[m - 1].time )
                {
                    a = m_AlphaKeys[m - 1].alpha;
                }
                else
                {
                    int i = 1;
                    while ( i < m - 1 && m_AlphaKeys[i].time < time )
                    {
                        i++;
                    }
                    GradientAlphaKey k0 = m_AlphaKeys[i - 1];
                    GradientAlphaKey k1 = m_AlphaKeys[i];
                    float span = k1.time - k0.time;
                    float t = span > 0f ? ( time - k0.time ) / span : 1f;
                    a = k0.alpha + ( k1.alpha - k0.alpha ) * t;
                }
            }

            return new Color( r, g, b, a );
        }
    }
}
