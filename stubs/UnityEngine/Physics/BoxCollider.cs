// Stand-in for the Unity engine: a box collider, its box given by center and size in local space.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override Vector3 localCenter
        {
            get { return center; }
        }

        internal override Vector3 localSize
        {
            get { return size; }
        }
    }
}
