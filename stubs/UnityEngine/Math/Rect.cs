// Stand-in for the Unity engine: Rect, a 2D rectangle given by position (x, y) and size.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Rect
    {
        private float m_XMin;
        private float m_YMin;
        private float m_Width;
        private float m_Height;

        /// <summary>The centre.</summary>
        public Vector2 center
        {
            get { return new Vector2( m_XMin + m_Width / 2f, m_YMin + m_Height / 2f ); }
        }

        /// <summary>The corner (xMin, yMin); setting it moves those edges, keeping the opposite ones.</summary>
        public Vector2 min
        {
            get { return new Vector2( xMin, yMin ); }
            set
            {
                xMin = value.x;
                yMin = value.y;
            }
        }

        /// <summary>The corner (xMax, yMax); setting it moves those edges, keeping the opposite ones.</summary>
        public Vector2 max
        {
            get { return new Vector2( xMax, yMax ); }
            set
            {
                xMax = value.x;
                yMax = value.y;
            }
        }

        public Vector2 size
        {
            get { return new Vector2( m_Width, m_Height ); }
        }

        public float xMin
        {
            get { return m_XMin; }
            set
            {
                float oldXMax = xMax;
                m_XMin = value;
                m_Width = oldXMax - m_XMin;
            }
        }

        public float yMin
        {
            get { return m_YMin; }
            set
            {
                float oldYMax = yMax;
                m_YMin = value;
                m_Height = oldYMax - m_YMin;
            }
        }

        public float xMax
        {
            get { return m_XMin + m_Width; }
            set { m_Width = value - m_XMin; }
        }

        public float yMax
        {
            get { return m_YMin + m_Height; }
            set { m_Height = value - m_YMin; }
        }
    }
}
