// Stand-in for the Unity engine: a part attached to a GameObject.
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

        public override string name
        {
            get { return _gameObject == null ? base.name : _gameObject.name; }
            set { if ( _gameObject != null ) _gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return _gameObject.GetComponent<T>();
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

        public void SendMessage( string methodName, SendMessageOptions options )
        {
            _gameObject.SendMessage( methodName, options );
        }
    }
}
