// Stand-in for the Unity engine: [RequireComponent]: AddComponent adds the named component too.
using System;

namespace UnityEngine
{
    [AttributeUsage( AttributeTargets.Class, AllowMultiple = true )]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent( Type requiredComponent )
        {
            m_Type0 = requiredComponent;
        }
    }
}
