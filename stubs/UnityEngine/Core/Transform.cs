// Stand-in for the Unity engine: position, rotation and scale in a parent/child hierarchy.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        private Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 _localPosition = Vector3.zero;
        private Quaternion _localRotation = Quaternion.identity;
        private Vector3 _localScale = Vector3.one;

        public Vector3 localPosition
        {
            get { return _localPosition; }
            set { _localPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return _localRotation; }
            set { _localRotation = value; }
        }

        public Vector3 localScale
        {
            get { return _localScale; }
            set { _localScale = value; }
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS( _localPosition, _localRotation, _localScale );
                return _parent == null ? local : _parent.localToWorldMatrix * local;
            }
        }

        public Matrix4x4 worldToLocalMatrix
        {
            get { return localToWorldMatrix.inverse; }
        }

        public Vector3 position
        {
            get { return _parent == null ? _localPosition : _parent.localToWorldMatrix.MultiplyPoint3x4( _localPosition ); }
            set { _localPosition = _parent == null ? value : _parent.worldToLocalMatrix.MultiplyPoint3x4( value ); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
            set { _localRotation = _parent == null ? value : Quaternion.Inverse( _parent.rotation ) * value; }
        }

        public Vector3 lossyScale
        {
            get
            {
                Vector3 s = _localScale;
                // This stub multiplies the local scales per axis and ignores every rotation, so it
                // matches Unity's lossyScale only where no ancestor is rotated.
                for ( Transform p = _parent; p != null; p = p._parent )
                {
                    s.Scale( p._localScale );
                }
                return s;
            }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation( value ); }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        // Setting the parent keeps the world position, rotation and scale, as in Unity.
        public Transform parent
        {
            get { return _parent; }
            set { SetParent( value, true ); }
        }

        public void SetParent( Transform newParent, bool worldPositionStays )
        {
            // Nothing here stops newParent being this transform or one of its descendants, which
            // would form a cycle; Unity refuses such a parent.
            if ( newParent == _parent )
            {
                return;
            }
            bool was = gameObject.activeInHierarchy;
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            if ( _parent != null )
            {
                _parent.children.Remove( this );
            }
            _parent = newParent;
            if ( _parent != null )
            {
                _parent.children.Add( this );
            }
            if ( worldPositionStays )
            {
                position = pos;
                rotation = rot;
                Vector3 ps = _parent == null ? Vector3.one : _parent.lossyScale;
                _localScale = new Vector3( Div( scale.x, ps.x ), Div( scale.y, ps.y ), Div( scale.z, ps.z ) );
            }
            Engine.ActivationChanged( gameObject, was );
        }

        internal void DetachFromParent()
        {
            if ( _parent != null )
            {
                _parent.children.Remove( this );
                _parent = null;
            }
        }

        private static float Div( float a, float b )
        {
            return b == 0f ? a : a / b;
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while ( t._parent != null )
                {
                    t = t._parent;
                }
                return t;
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild( int index )
        {
            return children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return new List<Transform>( children ).GetEnumerator();
        }

        // This transform and every descendant, parents first.
        internal IEnumerable<Transform> Subtree()
        {
            yield return this;
            foreach ( Transform c in children.ToArray() )
            {
                foreach ( Transform t in c.Subtree() )
                {
                    yield return t;
                }
            }
        }

        // Space.Self: the offset is turned by this transform's rotation.
        public void Translate( Vector3 translation )
        {
            position += rotation * translation;
        }

        // The old two-argument form: turns about a world axis through this transform's own
        // position, the angle in degrees.
        public void RotateAround( Vector3 axis, float angle )
        {
            rotation = Quaternion.AngleAxis( angle, axis ) * rotation;
        }

        public void LookAt( Vector3 worldPosition )
        {
            LookAt( worldPosition, Vector3.up );
        }

        public void LookAt( Vector3 worldPosition, Vector3 worldUp )
        {
            Vector3 dir = worldPosition - position;
            if ( dir.sqrMagnitude > 0f )
            {
                rotation = Quaternion.LookRotation( dir, worldUp );
            }
        }
    }
}
