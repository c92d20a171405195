// Stand-in for the Unity engine: a renderer. Nothing is drawn; it keeps its materials and flags, and its
// bounds are a unit box placed by its transform.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material _material;
        private bool _ownMaterial;

        public bool enabled = true;
        public bool receiveShadows = true;

        public Material sharedMaterial
        {
            get { return _material; }
            set
            {
                _material = value;
                _ownMaterial = false;
            }
        }

        // The first read gives this renderer a copy of its shared material, as in Unity.
        public Material material
        {
            get
            {
                if ( !_ownMaterial )
                {
                    _material = _material == null ? new Material( (Shader)null ) : new Material( _material );
                    _ownMaterial = true;
                }
                return _material;
            }
            set
            {
                _material = value;
                _ownMaterial = true;
            }
        }

        internal virtual Bounds localBounds
        {
            get { return new Bounds( Vector3.zero, Vector3.one ); }
        }

        public Bounds bounds
        {
            get
            {
                Bounds local = localBounds;
                Matrix4x4 m = transform.localToWorldMatrix;
                Bounds b = new Bounds( m.MultiplyPoint3x4( local.center ), Vector3.zero );
                Vector3 e = local.extents;
                for ( int i = 0; i < 8; i++ )
                {
                    b.Encapsulate( m.MultiplyPoint3x4( local.center + new Vector3( ( i & 1 ) == 0 ? -e.x : e.x, ( i & 2 ) == 0 ? -e.y : e.y, ( i & 4 ) == 0 ? -e.z : e.z ) ) );
                }
                return b;
            }
        }
    }
}
