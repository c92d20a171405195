// Stand-in for the Unity engine: touches and keys of the current frame, set by the player (stubs/Player)
// from typed commands before each frame; no mouse button is ever held.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static Touch[] _touches = new Touch[0];
        private static readonly HashSet<KeyCode> _keysDown = new HashSet<KeyCode>();
        private static readonly HashSet<int> _mouseHeld = new HashSet<int>();

        public static Touch[] touches
        {
            get { return (Touch[])_touches.Clone(); }
        }

        public static int touchCount
        {
            get { return _touches.Length; }
        }

        public static Touch GetTouch( int index )
        {
            return _touches[index];
        }

        public static bool GetKeyDown( KeyCode key )
        {
            return _keysDown.Contains( key );
        }

        public static bool GetMouseButton( int button )
        {
            return _mouseHeld.Contains( button );
        }

        // Not Unity API: the player sets the next frame's input.
        public static void SetTouches( params Touch[] touches )
        {
            _touches = touches ?? new Touch[0];
        }

        public static void PressKey( KeyCode key )
        {
            _keysDown.Add( key );
        }

        // Keys last one frame; touches are set anew by the player.
        internal static void EndFrame()
        {
            _keysDown.Clear();
        }

        internal static void Reset()
        {
            _touches = new Touch[0];
            _keysDown.Clear();
            _mouseHeld.Clear();
            EndFrame();
        }
    }
}
