// Stand-in for the Unity engine: a physics body. It keeps what is set; no simulation moves it.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool isKinematic;
        public RigidbodyConstraints constraints;

        public void AddExplosionForce( float explosionForce, Vector3 explosionPosition, float explosionRadius )
        {
            Vector3 away = transform.position - explosionPosition;
            if ( !isKinematic && away.magnitude <= explosionRadius )
            {
                velocity += away.normalized * explosionForce;
            }
        }

        public void AddForceAtPosition( Vector3 force, Vector3 position )
        {
            if ( !isKinematic )
            {
                velocity += force;
            }
        }
    }
}
