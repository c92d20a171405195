// Stand-in for the Unity engine: a mesh; blank here.
namespace UnityEngine
{
    public class Mesh : Object
    {
    }
}
