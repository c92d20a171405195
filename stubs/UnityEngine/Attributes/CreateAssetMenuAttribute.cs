// Stand-in for the Unity engine: the [CreateAssetMenu] attribute (editor only).
using System;

namespace UnityEngine
{
    [AttributeUsage( AttributeTargets.Class )]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
    }
}
