// Stand-in for the Unity engine: which motions a body may make.
namespace UnityEngine
{
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezeAll = 126
    }
}
