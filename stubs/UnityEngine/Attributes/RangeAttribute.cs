// Stand-in for the Unity engine: the [Range] attribute (editor only).
using System;

namespace UnityEngine
{
    [AttributeUsage( AttributeTargets.Field )]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute( float min, float max )
        {
        }
    }
}
