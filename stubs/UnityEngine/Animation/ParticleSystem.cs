// Stand-in for the Unity engine: a particle system (Unity 5.0-5.2 properties). Nothing is simulated; it
// keeps its settings and counts what it was asked to emit.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool enableEmission = true;
        public float emissionRate = 10f;
        public Color startColor = Color.white;
        public float startDelay;
        public int emitted { get; private set; }

        public void Play()
        {
        }

        public void Stop()
        {
        }

        public void Emit( int count )
        {
            emitted += count;
        }

        public void Simulate( float t, bool withChildren, bool restart )
        {
        }
    }
}
