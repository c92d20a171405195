// Stand-in for the Unity engine: touches, mouse buttons and keys of the current frame, set by the player
// (stubs/Player) from typed commands before each frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static Touch[] _touches = new Touch[0];
        private static readonly HashSet<KeyCode> _keysDown = new HashSet<KeyCode>();
        private static readonly HashSet<int> _mouseHeld = new HashSet<int>();
        private static readonly HashSet<int> _mouseDown = new HashSet<int>();
        private static readonly HashSet<int> _mouseUp = new HashSet<int>();

        public static Vector3 mousePosition { get; private set; }
        public static bool multiTouchEnabled = true;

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

        public static bool GetMouseButtonDown( int button )
        {
            return _mouseDown.Contains( button );
        }

        public static bool GetMouseButtonUp( int button )
        {
            return _mouseUp.Contains( button );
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

        public static void SetMouse( int button, bool held, Vector3 position )
        {
            bool was = _mouseHeld.Contains( button );
            mousePosition = position;
            if ( held && !was )
            {
                _mouseDown.Add( button );
                _mouseHeld.Add( button );
            }
            else if ( !held && was )
            {
                _mouseUp.Add( button );
                _mouseHeld.Remove( button );
            }
        }

        // Keys and button edges last one frame; touches are set anew by the player.
        internal static void EndFrame()
        {
            _keysDown.Clear();
            _mouseDown.Clear();
            _mouseUp.Clear();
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
