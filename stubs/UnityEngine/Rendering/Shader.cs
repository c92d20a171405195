// Stand-in for the Unity engine: a shader, known by name only.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, int> _ids = new Dictionary<string, int>();

        /// <summary>
        /// Never null, unlike Unity, which gives null for unknown names.
        /// </summary>
        public static Shader Find( string name )
        {
            Shader s = new Shader();
            s.name = name;
            return s;
        }

        public static int PropertyToID( string name )
        {
            int id;
            if ( !_ids.TryGetValue( name, out id ) )
            {
                id = _ids.Count + 1;
                _ids[name] = id;
            }
            return id;
        }
    }
}
