// Stand-in for the Unity engine: what a raycast hit.
namespace UnityEngine
{
    public struct RaycastHit
    {
        private readonly Collider _collider;

        internal RaycastHit( Collider collider, Vector3 point, float distance )
        {
            _collider = collider;
            this.point = point;
            this.distance = distance;
        }

        public Collider collider
        {
            get { return _collider; }
        }

        public Vector3 point { get; set; }
        public float distance { get; set; }
    }
}
