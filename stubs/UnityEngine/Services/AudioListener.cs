// Stand-in for the Unity engine: the master volume; no sound is played here.
namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }
}
