// Stand-in for the Unity engine: a font; blank here.
namespace UnityEngine
{
    public class Font : Object
    {
    }
}
