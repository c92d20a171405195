// Stand-in for the Unity engine: AnimationCurve, a Hermite spline through keyframes, evaluated by time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve
    {
        private List<Keyframe> m_Keys = new List<Keyframe>();

        public AnimationCurve()
        {
        }

        public AnimationCurve( params Keyframe[] keys )
        {
            m_Keys = new List<Keyframe>( keys ?? new Keyframe[0] );
            SortKeys();
        }

        private void SortKeys()
        {
            // Stable sort by time.
            List<KeyValuePair<int, Keyframe>> indexed = new List<KeyValuePair<int, Keyframe>>();
            for ( int i = 0; i < m_Keys.Count; i++ )
            {
                indexed.Add( new KeyValuePair<int, Keyframe>( i, m_Keys[i] ) );
            }
            indexed.Sort( ( a, b ) =>
            {
                int c = a.Value.time.CompareTo( b.Value.time );
                return c != 0 ? c : a.Key.CompareTo( b.Key );
            } );
            m_Keys.Clear();
            foreach ( KeyValuePair<int, Keyframe> pair in indexed )
            {
                m_Keys.Add( pair.Value );
            }
        }

        /// <summary>
        /// The curve's value at time: cubic Hermite between the two keys around it, using the first
        /// key's outTangent and the second's inTangent (slopes per unit of time). Before the first key
        /// the first value, after the last the last value; 0 with no keys.
        /// </summary>
        public float Evaluate( float time )
        {
            int count = m_Keys.Count;
            if ( count == 0 )
            {
                return 0f;
            }
            Keyframe first = m_Keys[0];
            if ( count == 1 || time <= first.time )
            {
                return first.value;
            }
            Keyframe last = m_Keys[count - 1];
            if ( time >= last.time )
            {
                return last.value;
            }
            int i = 1;
            while ( i < count - 1 && m_Keys[i].time < time )
            {
                i++;
            }
            Keyframe k0 = m_Keys[i - 1];
            Keyframe k1 = m_Keys[i];
            return EvaluateSegment( k0, k1, time );
        }

        private static float EvaluateSegment( Keyframe k0, Keyframe k1, float time )
        {
            float dt = k1.time - k0.time;
            if ( dt <= 0f )
            {
                return k1.value;
            }
            if ( float.IsInfinity( k0.outTangent ) || float.IsInfinity( k1.inTangent ) )
            {
                // Stepped (constant) segment.
                return k0.value;
            }
            double s = ( time - k0.time ) / (double)dt;
            double s2 = s * s;
            double s3 = s2 * s;
            double h00 = 2.0 * s3 - 3.0 * s2 + 1.0;
            double h10 = s3 - 2.0 * s2 + s;
            double h01 = -2.0 * s3 + 3.0 * s2;
            double h11 = s3 - s2;
            double m0 = k0.outTangent * (double)dt;
            double m1 = k1.inTangent * (double)dt;
            return (float)( h00 * k0.value + h10 * m0 + h01 * k1.value + h11 * m1 );
        }

        /// <summary>A straight line from (timeStart, valueStart) to (timeEnd, valueEnd).</summary>
        public static AnimationCurve Linear( float timeStart, float valueStart, float timeEnd, float valueEnd )
        {
            if ( timeStart == timeEnd )
            {
                return new AnimationCurve( new Keyframe( timeStart, valueStart ) );
            }
            float slope = ( valueEnd - valueStart ) / ( timeEnd - timeStart );
            return new AnimationCurve(
                new Keyframe( timeStart, valueStart, 0f, slope ),
                new Keyframe( timeEnd, valueEnd, slope, 0f ) );
        }
    }
}
