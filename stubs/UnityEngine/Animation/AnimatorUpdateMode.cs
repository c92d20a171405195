// Stand-in for the Unity engine: the clock an animator runs on.
namespace UnityEngine
{
    public enum AnimatorUpdateMode
    {
        Normal = 0,
        UnscaledTime = 2
    }
}
