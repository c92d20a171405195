// Stand-in for the Unity engine: a 3D text label; it keeps its text, which the player prints.
namespace UnityEngine
{
    public class TextMesh : Component
    {
        public string text = string.Empty;
        public Font font;
        public int fontSize;
    }
}
