// Stand-in for the Unity engine: an animator's controller asset; blank here.
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
    }
}
