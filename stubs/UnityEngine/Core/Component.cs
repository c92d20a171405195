// Stand-in for the Unity engine: a part attached to a GameObject.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject
        {
            get { return _gameObject; }
        }

        public Transform transform
        {
            get { return _gameObject == null ? null : _gameObject.transform; }
        }

        public string tag
        {
            get { return _gameObject.tag; }
            set { _gameObject.tag = value; }
        }

        public override string name
        {
            get { return _gameObject == null ? base.name : _gameObject.name; }
            set { if ( _gameObject != null ) _gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return _gameObject.GetComponent<T>();
        }

        public Component GetComponent( Type type )
        {
            return _gameObject.GetComponent( type );
        }

        public T[] GetComponents<T>()
        {
            return _gameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return _gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return _gameObject.GetComponentsInChildren<T>( false );
        }

        public T[] GetComponentsInChildren<T>( bool includeInactive )
        {
            return _gameObject.GetComponentsInChildren<T>( includeInactive );
        }

        public T GetComponentInParent<T>()
        {
            return _gameObject.GetComponentInParent<T>();
        }

        public bool CompareTag( string tag )
        {
            return _gameObject.CompareTag( tag );
        }

        public void SendMessage( string methodName )
        {
            _gameObject.SendMessage( methodName );
        }

        public void SendMessage( string methodName, SendMessageOptions options )
        {
            _gameObject.SendMessage( methodName, options );
        }

        public void SendMessage( string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver )
        {
            _gameObject.SendMessage( methodName, value, options );
        }
    }
}
