// Stand-in for the Unity engine: the [ExecuteInEditMode] attribute.
using System;

namespace UnityEngine
{
    [AttributeUsage( AttributeTargets.All )]
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}
