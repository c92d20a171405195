// Stand-in for the Unity engine: the console log. Lines go to logHandler (standard output unless the
// player or a test sets another); exceptions are also kept in Engine.exceptions.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        // Not Unity API: where log lines go.
        public static Action<string, LogType> logHandler = ( text, type ) => Console.WriteLine( text );

        public static void Log( object message )
        {
            logHandler( message == null ? "Null" : message.ToString(), LogType.Log );
        }

        public static void LogFormat( string format, params object[] args )
        {
            Log( string.Format( format, args ) );
        }

        public static void LogWarning( object message )
        {
            logHandler( "Warning: " + message, LogType.Warning );
        }

        public static void LogError( object message )
        {
            logHandler( "Error: " + message, LogType.Error );
        }

        public static void LogException( Exception exception )
        {
            Engine.LogException( exception );
            logHandler( "Exception: " + exception, LogType.Exception );
        }

        public static void DrawRay( Vector3 start, Vector3 dir, Color color, float duration )
        {
        }
    }
}
