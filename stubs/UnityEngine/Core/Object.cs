// Stand-in for the Unity engine: the base of every engine object, with Unity's "fake null" and deferred Destroy.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private static int _nextId = 1;
        private readonly int _id = _nextId++;
        internal bool destroyed;
        private string _name = string.Empty;

        public virtual string name
        {
            // The name stays readable after the object is destroyed in this stub, whereas Unity
            // throws when a destroyed object's name is read.
            get { return _name; }
            set { _name = value; }
        }

        // A destroyed object compares equal to null and converts to false, as in Unity.
        private static bool IsNull( Object o )
        {
            return ReferenceEquals( o, null ) || o.destroyed;
        }

        public static bool operator ==( Object a, Object b )
        {
            bool an = IsNull( a );
            bool bn = IsNull( b );
            if ( an || bn )
            {
                return an && bn;
            }
            return ReferenceEquals( a, b );
        }

        public static bool operator !=( Object a, Object b )
        {
            return !( a == b );
        }

        public static implicit operator bool( Object o )
        {
            return !IsNull( o );
        }

        public override bool Equals( object other )
        {
            Object o = other as Object;
            if ( o == null && other != null && !( other is Object ) )
            {
                return false;
            }
            return this == o;
        }

        public override int GetHashCode()
        {
            return _id;
        }

        public static void Destroy( Object obj )
        {
            Destroy( obj, 0f );
        }

        // Takes effect at the end of the frame, or after t scaled seconds.
        public static void Destroy( Object obj, float t )
        {
            if ( IsNull( obj ) )
            {
                return;
            }
            Engine.QueueDestroy( obj, t );
        }

        public static void DestroyImmediate( Object obj )
        {
            if ( !IsNull( obj ) )
            {
                Engine.DestroyNow( obj );
            }
        }

        public static void DontDestroyOnLoad( Object target )
        {
            GameObject go = target as GameObject;
            Component c = target as Component;
            if ( c != null )
            {
                go = c.gameObject;
            }
            if ( go != null )
            {
                go.transform.root.gameObject.keptOnLoad = true;
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType( typeof( T ) );
        }

        public static Object FindObjectOfType( Type type )
        {
            return FindObjectsOfType( type ).FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType( typeof( T ) ).Cast<T>().ToArray();
        }

        // Active objects and enabled-or-not components of active objects, in creation order.
        public static Object[] FindObjectsOfType( Type type )
        {
            List<Object> found = new List<Object>();
            // Only game objects and their components are searched here, so a ScriptableObject
            // instance is never found, unlike Unity, where FindObjectsOfType returns any loaded
            // object of the type.
            foreach ( GameObject go in Engine.AllGameObjects() )
            {
                if ( !go.activeInHierarchy )
                {
                    continue;
                }
                if ( type.IsInstanceOfType( go ) )
                {
                    found.Add( go );
                }
                foreach ( Component c in go.components )
                {
                    if ( type.IsInstanceOfType( c ) && !c.destroyed )
                    {
                        found.Add( c );
                    }
                }
            }
            return found.ToArray();
        }

        public static Object Instantiate( Object original, Vector3 position, Quaternion rotation )
        {
            return Cloner.Clone( original, position, rotation );
        }

        public static T Instantiate<T>( T original ) where T : Object
        {
            return (T)Cloner.Clone( original, null, null );
        }
    }
}
