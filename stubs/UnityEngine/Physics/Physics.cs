// Stand-in for the Unity engine: ray and overlap queries against the enabled colliders of active objects
// on the masked layers. Nothing is simulated: bodies do not fall or collide.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public static Vector3 gravity = new Vector3( 0f, -9.81f, 0f );

        private static IEnumerable<Collider> Colliders( int layerMask )
        {
            foreach ( Collider c in Object.FindObjectsOfType<Collider>() )
            {
                if ( c.enabled && ( layerMask & ( 1 << c.gameObject.layer ) ) != 0 )
                {
                    yield return c;
                }
            }
        }

        public static RaycastHit[] RaycastAll( Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers )
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach ( Collider c in Colliders( layerMask ) )
            {
                RaycastHit hit;
                if ( c.Intersect( ray, maxDistance, out hit ) )
                {
                    hits.Add( hit );
                }
            }
            return hits.ToArray();
        }

        // The nearest hit.
        public static bool Raycast( Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers )
        {
            RaycastHit[] hits = RaycastAll( ray, maxDistance, layerMask );
            hitInfo = hits.OrderBy( h => h.distance ).FirstOrDefault();
            return hits.Length > 0;
        }

        public static bool Raycast( Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers )
        {
            return Raycast( new Ray( origin, direction ), out hitInfo, maxDistance, layerMask );
        }

        // A sphere swept along the ray: the boxes widened by the radius.
        public static RaycastHit[] SphereCastAll( Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask )
        {
            Ray ray = new Ray( origin, direction );
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach ( Collider c in Colliders( layerMask ) )
            {
                Bounds b = c.bounds;
                b.Expand( radius * 2f );
                float distance;
                if ( b.IntersectRay( ray, out distance ) && distance <= maxDistance )
                {
                    // The point lies on the ray, where the sphere's centre stops, not on the
                    // collider's surface as in Unity. The widened world box also counts hits near
                    // its corners that a swept sphere would miss.
                    hits.Add( new RaycastHit( c, ray.GetPoint( distance ), distance ) );
                }
            }
            return hits.ToArray();
        }

        public static Collider[] OverlapSphere( Vector3 position, float radius, int layerMask = DefaultRaycastLayers )
        {
            return Colliders( layerMask ).Where( c =>
            {
                Bounds b = c.bounds;
                Vector3 closest = Vector3.Max( b.min, Vector3.Min( b.max, position ) );
                return ( closest - position ).sqrMagnitude <= radius * radius;
            } ).ToArray();
        }
    }
}
