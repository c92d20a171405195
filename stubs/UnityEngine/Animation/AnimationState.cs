// Stand-in for the Unity engine: one clip's playback settings on an Animation.
namespace UnityEngine
{
    public class AnimationState
    {
        public float speed = 1f;
    }
}
