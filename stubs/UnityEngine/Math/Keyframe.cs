// Stand-in for the Unity engine: Keyframe, one key of an AnimationCurve (time, value and tangents).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        private float m_Time;
        private float m_Value;
        private float m_InTangent;
        private float m_OutTangent;

        public Keyframe( float time, float value )
        {
            m_Time = time;
            m_Value = value;
            m_InTangent = 0f;
            m_OutTangent = 0f;
        }

        public Keyframe( float time, float value, float inTangent, float outTangent )
        {
            m_Time = time;
            m_Value = value;
            m_InTangent = inTangent;
            m_OutTangent = outTangent;
        }

        public float time
        {
            get { return m_Time; }
        }

        public float value
        {
            get { return m_Value; }
        }

        /// <summary>Slope of the curve arriving at this key.</summary>
        public float inTangent
        {
            get { return m_InTangent; }
        }

        /// <summary>Slope of the curve leaving this key.</summary>
        public float outTangent
        {
            get { return m_OutTangent; }
        }
    }
}
