// Stand-in for the Unity engine: Bounds, an axis-aligned bounding box (centre and extents).
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Bounds : IEquatable<Bounds>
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
            set { m_Center = value; }
        }

        /// <summary>Full size: twice the extents.</summary>
        public Vector3 size
        {
            get { return m_Extents * 2f; }
            set { m_Extents = value * 0.5f; }
        }

        /// <summary>Half the size.</summary>
        public Vector3 extents
        {
            get { return m_Extents; }
            set { m_Extents = value; }
        }

        /// <summary>The minimal corner (center - extents); setting it keeps max.</summary>
        public Vector3 min
        {
            get { return m_Center - m_Extents; }
            set { SetMinMax( value, max ); }
        }

        /// <summary>The maximal corner (center + extents); setting it keeps min.</summary>
        public Vector3 max
        {
            get { return m_Center + m_Extents; }
            set { SetMinMax( min, value ); }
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

        public void Expand( Vector3 amount )
        {
            m_Extents += amount * 0.5f;
        }

        /// <summary>True when point is inside or on the surface.</summary>
        public bool Contains( Vector3 point )
        {
            Vector3 lo = min;
            Vector3 hi = max;
            return point.x >= lo.x && point.x <= hi.x
                && point.y >= lo.y && point.y <= hi.y
                && point.z >= lo.z && point.z <= hi.z;
        }

        /// <summary>True when the two boxes overlap or touch.</summary>
        public bool Intersects( Bounds bounds )
        {
            Vector3 aMin = min, aMax = max, bMin = bounds.min, bMax = bounds.max;
            return aMin.x <= bMax.x && aMax.x >= bMin.x
                && aMin.y <= bMax.y && aMax.y >= bMin.y
                && aMin.z <= bMax.z && aMax.z >= bMin.z;
        }

        /// <summary>The point of the box (inside or on its surface) nearest to point.</summary>
        public Vector3 ClosestPoint( Vector3 point )
        {
            Vector3 lo = min;
            Vector3 hi = max;
            return new Vector3(
                Mathf.Clamp( point.x, lo.x, hi.x ),
                Mathf.Clamp( point.y, lo.y, hi.y ),
                Mathf.Clamp( point.z, lo.z, hi.z ) );
        }

        /// <summary>Squared distance from point to the box; 0 inside.</summary>
        public float SqrDistance( Vector3 point )
        {
            return ( ClosestPoint( point ) - point ).sqrMagnitude;
        }

        public bool IntersectRay( Ray ray )
        {
            float distance;
            return IntersectRay( ray, out distance );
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

        public static bool operator ==( Bounds lhs, Bounds rhs )
        {
            return lhs.m_Center == rhs.m_Center && lhs.m_Extents == rhs.m_Extents;
        }

        public static bool operator !=( Bounds lhs, Bounds rhs )
        {
            return !( lhs == rhs );
        }

        public override bool Equals( object other )
        {
            return other is Bounds && Equals( (Bounds)other );
        }

        public bool Equals( Bounds other )
        {
            return m_Center.Equals( other.m_Center ) && m_Extents.Equals( other.m_Extents );
        }

        public override int GetHashCode()
        {
            return m_Center.GetHashCode() ^ ( m_Extents.GetHashCode() << 2 );
        }

        public override string ToString()
        {
            return string.Format( CultureInfo.InvariantCulture, "Center: {0}, Extents: {1}", m_Center, m_Extents );
        }
    }
}
