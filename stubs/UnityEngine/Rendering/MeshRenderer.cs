// Stand-in for the Unity engine: draws the mesh of its MeshFilter (nothing is drawn here).
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
