// Stand-in for the Unity engine: plays sounds (none is heard here); it keeps its clip and whether it plays.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        private bool _playing;
        private bool _paused;

        public bool isPlaying
        {
            get { return _playing; }
        }

        public void Play()
        {
            _playing = clip != null;
            _paused = false;
        }

        public void Stop()
        {
            _playing = false;
            _paused = false;
        }

        // Only a source that was playing is paused, and only a paused one resumes.
        public void Pause()
        {
            _paused = _playing;
            _playing = false;
        }

        public void UnPause()
        {
            _playing = _paused;
            _paused = false;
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
