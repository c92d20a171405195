/*
 * Gives each test a reset engine, a private temp prefs file and a discarding log handler, then
 * resets the engine and deletes the file on dispose.
 */
using System.IO;
using UnityEngine;

namespace GameTests
{
    // A fresh engine world for each test, its PlayerPrefs in a file of its own.
    public abstract class World : System.IDisposable
    {
        /// <summary>
        /// A new Guid per instance keeps tests from sharing one prefs file.
        /// </summary>
        protected readonly string prefsPath = Path.Combine( Path.GetTempPath(), "snake-tests-" + System.Guid.NewGuid() + ".json" );

        protected World()
        {
            Engine.Reset();
            PlayerPrefs.path = prefsPath;
            Debug.logHandler = ( text, type ) => { };
        }

        protected static void RunSeconds( float seconds )
        {
            // Seconds become whole frames, so a step of 0.02 turns 1 second into 50 frames.
            for ( int i = 0; i < Mathf.RoundToInt( seconds / Engine.step ); i++ )
            {
                Engine.Frame();
            }
        }

        public void Dispose()
        {
            Engine.Reset();
            File.Delete( prefsPath );
        }
    }
}
