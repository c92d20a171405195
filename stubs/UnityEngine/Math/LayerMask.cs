// Stand-in for the Unity engine: LayerMask, a 32-bit set of layers (bit n = layer n).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        private int m_Mask;

        public static implicit operator int( LayerMask mask )
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask( int intVal )
        {
            LayerMask mask = new LayerMask();
            mask.m_Mask = intVal;
            return mask;
        }
    }
}
