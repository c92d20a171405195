// Stand-in for the Unity engine: a scene object holding components, with activation and message dispatch.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private readonly Transform _transform;
        private bool _activeSelf = true;
        // A prefab is an asset: it and its children are never active and never found.
        internal bool isPrefab;
        internal bool keptOnLoad;

        public int layer;
        public string tag = "Untagged";

        public GameObject() : this( "New Game Object" )
        {
        }

        public GameObject( string name, params Type[] components )
        {
            this.name = name;
            _transform = new Transform();
            Attach( _transform );
            Engine.Register( this );
            foreach ( Type t in components )
            {
                AddComponent( t );
            }
        }

        public Transform transform
        {
            get { return _transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if ( destroyed || !_activeSelf )
                {
                    return false;
                }
                Transform p = _transform.parent;
                return p == null ? !isPrefab : p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive( bool value )
        {
            if ( _activeSelf == value || destroyed )
            {
                return;
            }
            bool was = activeInHierarchy;
            _activeSelf = value;
            Engine.ActivationChanged( this, was );
        }

        internal void SetActiveSilently( bool value )
        {
            _activeSelf = value;
        }

        internal void Attach( Component c )
        {
            c._gameObject = this;
            components.Add( c );
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent( typeof( T ) );
        }

        public Component AddComponent( Type type )
        {
            Component c = (Component)Activator.CreateInstance( type, true );
            Attach( c );
            // Only the first type of each RequireComponent is added here; Unity also adds the
            // second and third.
            foreach ( RequireComponent rc in type.GetCustomAttributes( typeof( RequireComponent ), true ) )
            {
                if ( rc.m_Type0 != null && GetComponent( rc.m_Type0 ) == null )
                {
                    AddComponent( rc.m_Type0 );
                }
            }
            Engine.ComponentAdded( c );
            return c;
        }

        public T GetComponent<T>()
        {
            foreach ( Component c in components )
            {
                if ( c is T && !c.destroyed )
                {
                    return (T)(object)c;
                }
            }
            return default( T );
        }

        public Component GetComponent( Type type )
        {
            return components.FirstOrDefault( c => type.IsInstanceOfType( c ) && !c.destroyed );
        }

        public T[] GetComponents<T>()
        {
            return components.Where( c => c is T && !c.destroyed ).Cast<object>().Cast<T>().ToArray();
        }

        // Depth first, this object first; only active objects unless includeInactive.
        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>( false ).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>( false );
        }

        public T[] GetComponentsInChildren<T>( bool includeInactive )
        {
            List<T> found = new List<T>();
            Collect( this, includeInactive, found );
            return found.ToArray();
        }

        private static void Collect<T>( GameObject go, bool includeInactive, List<T> found )
        {
            if ( !includeInactive && !go.activeInHierarchy )
            {
                return;
            }
            found.AddRange( go.GetComponents<T>() );
            foreach ( Transform child in go.transform.children.ToArray() )
            {
                Collect( child.gameObject, includeInactive, found );
            }
        }

        public T GetComponentInParent<T>()
        {
            // Inactive objects are searched too, unlike Unity, which by default returns components
            // only from active objects.
            for ( Transform t = _transform; t != null; t = t.parent )
            {
                T c = t.gameObject.GetComponent<T>();
                if ( c != null )
                {
                    return c;
                }
            }
            return default( T );
        }

        public bool CompareTag( string tag )
        {
            // A tag that is not defined just gives false here, unlike Unity, which reports an
            // error.
            return this.tag == tag;
        }

        // Active objects only, as in Unity; a path "a/b" is not supported.
        public static GameObject Find( string name )
        {
            return Engine.AllGameObjects().FirstOrDefault( go => go.name == name && go.activeInHierarchy );
        }

        public void SendMessage( string methodName, SendMessageOptions options )
        {
            SendMessage( methodName, null, options );
        }

        // Calls the method of that name on every script of this object, at any access level; a
        // method without parameters also receives a message that carries a value.
        public void SendMessage( string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver )
        {
            if ( !activeInHierarchy )
            {
                return;
            }
            bool received = false;
            foreach ( Component c in components.ToArray() )
            {
                if ( !( c is MonoBehaviour ) || c.destroyed )
                {
                    continue;
                }
                MethodInfo m = Messages.FindForMessage( c.GetType(), methodName, value );
                if ( m == null )
                {
                    continue;
                }
                received = true;
                Engine.SafeCall( c, m, m.GetParameters().Length == 0 ? null : new object[] { value } );
            }
            if ( !received && options == SendMessageOptions.RequireReceiver )
            {
                Debug.LogError( "SendMessage " + methodName + " has no receiver on " + name );
            }
        }
    }
}
