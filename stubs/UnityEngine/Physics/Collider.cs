// Stand-in for the Unity engine: a collider. The base is a unit box; BoxCollider gives its own box.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        private PhysicMaterial _material;

        internal virtual Vector3 localCenter
        {
            get { return Vector3.zero; }
        }

        internal virtual Vector3 localSize
        {
            get { return Vector3.one; }
        }

        public Rigidbody attachedRigidbody
        {
            get { return gameObject.GetComponentInParent<Rigidbody>(); }
        }

        // Each collider gets its own copy on first use, as in Unity.
        public PhysicMaterial material
        {
            get
            {
                if ( _material == null )
                {
                    _material = new PhysicMaterial();
                }
                return _material;
            }
        }

        // The world-space box that holds the collider's box.
        public Bounds bounds
        {
            get
            {
                Matrix4x4 m = transform.localToWorldMatrix;
                Vector3 e = localSize * 0.5f;
                Bounds b = new Bounds( m.MultiplyPoint3x4( localCenter ), Vector3.zero );
                for ( int i = 0; i < 8; i++ )
                {
                    Vector3 corner = localCenter + new Vector3( ( i & 1 ) == 0 ? -e.x : e.x, ( i & 2 ) == 0 ? -e.y : e.y, ( i & 4 ) == 0 ? -e.z : e.z );
                    b.Encapsulate( m.MultiplyPoint3x4( corner ) );
                }
                return b;
            }
        }

        // Distance along the ray to the box, or false; the box is tested in the collider's own space.
        internal bool Intersect( Ray ray, float maxDistance, out RaycastHit hit )
        {
            hit = new RaycastHit();
            Matrix4x4 toLocal = transform.worldToLocalMatrix;
            Vector3 o = toLocal.MultiplyPoint3x4( ray.origin );
            Vector3 d = toLocal.MultiplyVector( ray.direction );
            Vector3 min = localCenter - localSize * 0.5f;
            Vector3 max = localCenter + localSize * 0.5f;
            // Starting at 0 means a ray whose origin is inside the box hits it at distance 0,
            // unlike Unity, whose raycasts do not detect colliders that contain the ray's origin.
            float tMin = 0f;
            float tMax = float.PositiveInfinity;
            for ( int axis = 0; axis < 3; axis++ )
            {
                if ( Mathf.Abs( d[axis] ) < 1e-9f )
                {
                    if ( o[axis] < min[axis] || o[axis] > max[axis] )
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = ( min[axis] - o[axis] ) / d[axis];
                float t2 = ( max[axis] - o[axis] ) / d[axis];
                tMin = Mathf.Max( tMin, Mathf.Min( t1, t2 ) );
                tMax = Mathf.Min( tMax, Mathf.Max( t1, t2 ) );
                if ( tMin > tMax )
                {
                    return false;
                }
            }
            Vector3 point = transform.localToWorldMatrix.MultiplyPoint3x4( o + d * tMin );
            float distance = Vector3.Distance( ray.origin, point );
            if ( distance > maxDistance )
            {
                return false;
            }
            hit = new RaycastHit( this, point, distance );
            return true;
        }
    }
}
