// Stand-in for the Unity engine: plays sounds (none is heard here); it keeps its clip and whether it plays.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        private bool _playing;

        public bool isPlaying
        {
            get { return _playing; }
        }

        public void Play()
        {
            _playing = clip != null;
        }

        public void Stop()
        {
            _playing = false;
        }

        public void Pause()
        {
            _playing = false;
        }

        public void UnPause()
        {
            _playing = clip != null;
        }

        public void PlayOneShot( AudioClip clip )
        {
            PlayOneShot( clip, 1f );
        }

        public void PlayOneShot( AudioClip clip, float volumeScale )
        {
        }

        public static void PlayClipAtPoint( AudioClip clip, Vector3 position )
        {
        }
    }
}
