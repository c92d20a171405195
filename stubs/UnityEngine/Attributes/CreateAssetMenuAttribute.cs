// Stand-in for the Unity engine: the [CreateAssetMenu] attribute (editor only).
using System;

namespace UnityEngine
{
    [AttributeUsage( AttributeTargets.Class )]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }
}
