// Stand-in for the Unity engine: how two friction values combine.
namespace UnityEngine
{
    public enum PhysicMaterialCombine
    {
        Average = 0,
        Minimum = 2
    }
}
