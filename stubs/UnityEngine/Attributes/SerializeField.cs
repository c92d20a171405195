// Stand-in for the Unity engine: the [SerializeField] attribute.
using System;

namespace UnityEngine
{
    [AttributeUsage( AttributeTargets.All )]
    public sealed class SerializeField : Attribute
    {
    }
}
