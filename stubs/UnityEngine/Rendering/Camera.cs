// Stand-in for the Unity engine: a camera. Nothing is drawn; it converts between screen and world
// points for orthographic and perspective projections, from Screen.width and Screen.height.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private float _aspect = -1f;

        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float depth;

        // The tagged "MainCamera" that is enabled and active.
        public static Camera main
        {
            get
            {
                return Object.FindObjectsOfType<Camera>().FirstOrDefault( c => c.enabled && c.gameObject.CompareTag( "MainCamera" ) );
            }
        }

        // Width over height: the screen's unless set.
        public float aspect
        {
            get { return _aspect > 0f ? _aspect : (float)Screen.width / Screen.height; }
            set { _aspect = value; }
        }

        // The offset from the camera, in its own axes, of a screen point at distance z.
        private Vector3 LocalPoint( Vector3 screen )
        {
            float nx = screen.x / Screen.width * 2f - 1f;
            float ny = screen.y / Screen.height * 2f - 1f;
            if ( orthographic )
            {
                return new Vector3( nx * orthographicSize * aspect, ny * orthographicSize, screen.z );
            }
            float tan = Mathf.Tan( fieldOfView * 0.5f * Mathf.Deg2Rad );
            return new Vector3( nx * tan * aspect * screen.z, ny * tan * screen.z, screen.z );
        }

        public Vector3 ScreenToWorldPoint( Vector3 position )
        {
            return transform.position + transform.rotation * LocalPoint( position );
        }

        public Vector3 WorldToScreenPoint( Vector3 position )
        {
            Vector3 local = Quaternion.Inverse( transform.rotation ) * ( position - transform.position );
            float halfW, halfH;
            if ( orthographic )
            {
                halfH = orthographicSize;
                halfW = orthographicSize * aspect;
            }
            else
            {
                float tan = Mathf.Tan( fieldOfView * 0.5f * Mathf.Deg2Rad );
                halfH = tan * local.z;
                halfW = tan * aspect * local.z;
            }
            return new Vector3( ( local.x / halfW + 1f ) * 0.5f * Screen.width, ( local.y / halfH + 1f ) * 0.5f * Screen.height, local.z );
        }

        // From the near plane through the screen point.
        public Ray ScreenPointToRay( Vector3 position )
        {
            Vector3 near = ScreenToWorldPoint( new Vector3( position.x, position.y, nearClipPlane ) );
            Vector3 direction = orthographic ? transform.forward : near - transform.position;
            return new Ray( near, direction );
        }
    }
}
