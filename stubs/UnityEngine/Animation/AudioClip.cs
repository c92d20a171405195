// Stand-in for the Unity engine: a sound; blank here.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }
}
