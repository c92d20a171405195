// Stand-in for the Unity engine: a collider's friction settings, kept as set.
namespace UnityEngine
{
    public class PhysicMaterial : Object
    {
        public float dynamicFriction = 0.6f;
        public float staticFriction = 0.6f;
        public PhysicMaterialCombine frictionCombine = PhysicMaterialCombine.Average;
    }
}
