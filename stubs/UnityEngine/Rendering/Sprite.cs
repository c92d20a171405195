// Stand-in for the Unity engine: a sprite; blank art, one unit square by default.
namespace UnityEngine
{
    public class Sprite : Object
    {
        public float pixelsPerUnit = 100f;
        // In pixels from the bottom left; the centre by default.
        public Vector2 pivot = new Vector2( 50f, 50f );
        public Bounds bounds = new Bounds( Vector3.zero, new Vector3( 1f, 1f, 0.2f ) );
    }
}
