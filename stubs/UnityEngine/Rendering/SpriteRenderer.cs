// Stand-in for the Unity engine: draws a sprite (nothing is drawn here); its bounds are the sprite's.
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        internal override Bounds localBounds
        {
            get { return sprite == null ? new Bounds( Vector3.zero, Vector3.zero ) : sprite.bounds; }
        }
    }
}
