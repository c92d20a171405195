// Stand-in for the Unity player: the start. Reads commands from standard input, one a line, and prints
// what the screen shows after each. `--seed N` seeds UnityEngine.Random.
using System;

namespace Player
{
    public static class Program
    {
        public static int Main( string[] args )
        {
            int seed = Environment.TickCount;
            for ( int i = 0; i + 1 < args.Length; i++ )
            {
                if ( args[i] == "--seed" )
                {
                    seed = int.Parse( args[i + 1] );
                }
            }
            Session session = new Session( Console.Out, seed );
            session.Start();
            string line;
            while ( !session.quit && ( line = Console.ReadLine() ) != null )
            {
                session.Do( line );
            }
            return 0;
        }
    }
}
