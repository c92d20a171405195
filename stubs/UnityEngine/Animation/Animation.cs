// Stand-in for the Unity engine: legacy animation. Nothing plays; Play only marks it playing until Stop.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animation : Behaviour
    {
        private readonly Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();
        private bool _playing;

        public bool isPlaying
        {
            get { return _playing; }
        }

        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                if ( !_states.TryGetValue( name, out s ) )
                {
                    s = new AnimationState();
                    _states[name] = s;
                }
                return s;
            }
        }

        /// <summary>
        /// Returns true and keeps isPlaying set until Stop; Unity returns false without a default
        /// clip.
        /// </summary>
        public bool Play()
        {
            _playing = true;
            return true;
        }

        public void Stop()
        {
            _playing = false;
        }
    }
}
