// Stand-in for the Unity engine: LayerMask, a 32-bit set of layers (bit n = layer n).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        // Unity's built-in layer names; this stand-in has no project-defined ones.
        private static readonly Dictionary<string, int> s_builtIn = new Dictionary<string, int>
        {
            { "Default", 0 },
            { "TransparentFX", 1 },
            { "Ignore Raycast", 2 },
            { "Water", 4 },
            { "UI", 5 },
        };

        private int m_Mask;

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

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

        /// <summary>The layer index of a layer name; -1 when there is no layer of that name (only the built-in names exist here).</summary>
        public static int NameToLayer( string layerName )
        {
            int layer;
            if ( layerName != null && s_builtIn.TryGetValue( layerName, out layer ) )
            {
                return layer;
            }
            return -1;
        }

        /// <summary>The name of a layer index; "" when it has none.</summary>
        public static string LayerToName( int layer )
        {
            foreach ( KeyValuePair<string, int> pair in s_builtIn )
            {
                if ( pair.Value == layer )
                {
                    return pair.Key;
                }
            }
            return "";
        }

        /// <summary>The mask with the bits of the named layers set; unknown names are skipped.</summary>
        public static int GetMask( params string[] layerNames )
        {
            if ( layerNames == null )
            {
                throw new ArgumentNullException( "layerNames" );
            }
            int mask = 0;
            foreach ( string name in layerNames )
            {
                int layer = NameToLayer( name );
                if ( layer != -1 )
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }
}
