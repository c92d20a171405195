// Stand-in for the Unity engine: the Unity 5.0-5.2 scene API and quitting.
namespace UnityEngine
{
    public static class Application
    {
        public static string loadedLevelName
        {
            get { return Engine.loadedLevelName; }
        }

        // Loads at the end of the frame.
        public static void LoadLevel( string name )
        {
            Engine.LoadAsync( 0, name );
        }

        public static AsyncOperation LoadLevelAsync( int index )
        {
            return Engine.LoadAsync( index, null );
        }

        public static AsyncOperation LoadLevelAsync( string name )
        {
            return Engine.LoadAsync( 0, name );
        }

        public static void Quit()
        {
            Debug.Log( "Application.Quit" );
            Engine.quitRequested = true;
        }
    }
}
