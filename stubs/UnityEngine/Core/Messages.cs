// Stand-in for the Unity engine: finds the message methods (Awake, Update, handlers named by string) by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        private const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private static readonly Dictionary<string, MethodInfo> _cache = new Dictionary<string, MethodInfo>();

        // The parameterless method of that name, searched from the type up to its bases.
        public static MethodInfo Find( Type type, string name )
        {
            return Find( type, name, Type.EmptyTypes );
        }

        public static MethodInfo Find( Type type, string name, Type[] parameters )
        {
            string key = type.FullName + ":" + name + ":" + parameters.Length;
            MethodInfo m;
            if ( _cache.TryGetValue( key, out m ) )
            {
                return m;
            }
            for ( Type t = type; t != null && t != typeof( MonoBehaviour ); t = t.BaseType )
            {
                m = t.GetMethod( name, All | BindingFlags.DeclaredOnly, null, parameters, null );
                if ( m != null )
                {
                    break;
                }
            }
            _cache[key] = m;
            return m;
        }

        // A one-parameter method that takes the value, else a parameterless one.
        public static MethodInfo FindForMessage( Type type, string name, object value )
        {
            for ( Type t = type; t != null && t != typeof( MonoBehaviour ); t = t.BaseType )
            {
                foreach ( MethodInfo m in t.GetMethods( All | BindingFlags.DeclaredOnly ) )
                {
                    if ( m.Name != name )
                    {
                        continue;
                    }
                    ParameterInfo[] ps = m.GetParameters();
                    if ( ps.Length == 1 && ( value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType( value ) ) )
                    {
                        return m;
                    }
                }
            }
            return Find( type, name );
        }
    }
}
