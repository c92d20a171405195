// Stand-in for the Unity engine: Bounds, an axis-aligned bounding box (centre and extents).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Bounds
    {
        private Vector3 m_Center;
        private Vector3 m_Extents;

        /// <summary>A box around center, size being its full width, height and depth.</summary>
        public Bounds( Vector3 center, Vector3 size )
        {
            m_Center = center;
            m_Extents = size * 0.5f;
        }

        public Vector3 center
        {
            get { return m_Center; }
        }

        /// <summary>Full size: twice the extents.</summary>
        public Vector3 size
        {
            get { return m_Extents * 2f; }
        }

        /// <summary>Half the size.</summary>
        public Vector3 extents
        {
            get { return m_Extents; }
        }

        /// <summary>The minimal corner (center - extents).</summary>
        public Vector3 min
        {
            get { return m_Center - m_Extents; }
        }

        /// <summary>The maximal corner (center + extents).</summary>
        public Vector3 max
        {
            get { return m_Center + m_Extents; }
        }

        public void SetMinMax( Vector3 min, Vector3 max )
        {
            m_Extents = ( max - min ) * 0.5f;
            m_Center = min + m_Extents;
        }

        /// <summary>Grows the box (in place) so that it holds point.</summary>
        public void Encapsulate( Vector3 point )
        {
            SetMinMax( Vector3.Min( min, point ), Vector3.Max( max, point ) );
        }

        /// <summary>Grows the box (in place) so that it holds bounds.</summary>
        public void Encapsulate( Bounds bounds )
        {
            Encapsulate( bounds.m_Center - bounds.m_Extents );
            Encapsulate( bounds.m_Center + bounds.m_Extents );
        }

        /// <summary>Grows the size by amount along every axis (extents by half of it).</summary>
        public void Expand( float amount )
        {
            amount *= 0.5f;
            m_Extents += new Vector3( amount, amount, amount );
        }

        /// <summary>Slab test: true when the ray meets the box; distance along the ray to the entry point (0 when the origin is inside).</summary>
        public bool IntersectRay( Ray ray, out float distance )
        {
            Vector3 o = ray.origin;
            Vector3 d = ray.direction;
            Vector3 lo = min;
            Vector3 hi = max;
            double tNear = double.NegativeInfinity;
            double tFar = double.PositiveInfinity;
            for ( int i = 0; i < 3; i++ )
            {
                double oi = o[i];
                double di = d[i];
                double loi = lo[i];
                double hii = hi[i];
                if ( Math.Abs( di ) < 1E-12 )
                {
                    if ( oi < loi || oi > hii )
                    {
                        distance = 0f;
                        return false;
                    }
                    continue;
                }
                double t1 = ( loi - oi ) / di;
                double t2 = ( hii - oi ) / di;
                if ( t1 > t2 )
                {
                    double tmp = t1;
                    t1 = t2;
                    t2 = tmp;
                }
                if ( t1 > tNear ) tNear = t1;
                if ( t2 < tFar ) tFar = t2;
                if ( tNear > tFar )
                {
                    distance = 0f;
                    return false;
                }
            }
            if ( tFar < 0.0 )
            {
                distance = 0f;
                return false;
            }
            distance = tNear > 0.0 ? (float)tNear : 0f;
            return true;
        }
    }
}
