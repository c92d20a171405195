// Stand-in for the Unity engine: a material; it keeps its shader and colors.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<int, Color> _colors = new Dictionary<int, Color>();

        public Shader shader;

        public Material( Shader shader )
        {
            this.shader = shader;
        }

        public Material( Material source )
        {
            shader = source.shader;
            name = source.name;
            _colors = new Dictionary<int, Color>( source._colors );
        }

        public Color color
        {
            get { return GetColor( Shader.PropertyToID( "_Color" ) ); }
            set { SetColor( Shader.PropertyToID( "_Color" ), value ); }
        }

        public void SetColor( int nameID, Color value )
        {
            _colors[nameID] = value;
        }

        public Color GetColor( int nameID )
        {
            Color c;
            return _colors.TryGetValue( nameID, out c ) ? c : Color.white;
        }
    }
}
