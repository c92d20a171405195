/*
 * Wraps a Player.Session that prints to a StringWriter, so tests can send console commands and
 * search everything printed so far. Returning writes the PlayCount and GuiType prefs before the
 * session starts, then waits six seconds for the main menu. SteerTo reads the board text every
 * 0.05 seconds. It asks FirstStep for the first move of a breadth-first shortest path from the
 * head 'H' to the mark, then taps that D-pad arm when the snake heads another way. Step indices 0
 * to 3 mean left, right, up and down, the order of Arms, and SteerTo compares them with the
 * Direction's integer value, so both orders must match.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Player;
using UnityEngine;

namespace GameTests
{
    // A player at the console: the Player's session, what it printed, and a way to steer the snake
    // with the D-pad towards a mark on the board it shows.
    public class Play
    {
        private readonly StringWriter _output = new StringWriter();
        public readonly Session session;

        public Play( int seed = 1 )
        {
            session = new Session( _output, seed );
            session.Start();
        }

        // A player who has played before, with the given control scheme: the boot ends on the main menu.
        public static Play Returning( int playCount = 1, int scheme = 4 )
        {
            // Written before the session exists, so the boot already reads them. The default
            // scheme 4 has the arm buttons that SteerTo taps.
            PlayerPrefs.SetInt( "PlayCount", playCount );
            PlayerPrefs.SetInt( "GuiType", scheme );
            Play play = new Play();
            play.Do( "wait 6" );
            return play;
        }

        public string Output
        {
            get { return _output.ToString(); }
        }

        public void Do( params string[] commands )
        {
            foreach ( string c in commands )
            {
                session.Do( c );
            }
        }

        public static T Field<T>( object target, string name )
        {
            // GetField gives null for an unknown name, so a mistyped field fails here with a
            // NullReferenceException; a wrong T fails the cast.
            return (T)target.GetType().GetField( name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public ).GetValue( target );
        }

        public static string State
        {
            get { return GameStateManager.instance.state.ToString(); }
        }

        private static readonly Vector2Int[] Steps = { new Vector2Int( -1, 0 ), new Vector2Int( 1, 0 ), new Vector2Int( 0, 1 ), new Vector2Int( 0, -1 ) };
        private static readonly string[] Arms = { "LeftButton", "RightButton", "UpButton", "DownButton" };

        // Taps the D-pad arm of the first step of a shortest path from the head to the nearest mark,
        // until one of the marks there at the start is gone (reached); false if the round ended or
        // the steps ran out.
        public bool SteerTo( char mark, int maxSteps = 300 )
        {
            // A snapshot of the marks at the start; reaching any one of them ends the loop, even
            // if other marks remain.
            string[] start = Session.Board();
            for ( int i = 0; i < maxSteps; i++ )
            {
                string[] board = Session.Board();
                // An empty board or a state other than InGame means the round is over or not
                // shown, so steering gives up.
                if ( board.Length == 0 || State != "InGame" )
                {
                    return false;
                }
                if ( Gone( start, board, mark ) )
                {
                    return true;
                }
                int first = FirstStep( board, mark );
                Direction current = Field<Direction>( Object.FindObjectOfType<Game>(), "_currentDirection" );
                // -2 and -1 tap nothing, and no tap is sent while the snake already heads along
                // the first step.
                if ( first >= 0 && (int)current != first )
                {
                    Do( "tap " + Arms[first] );
                }
                // Each pass advances 0.05 seconds, so the default 300 steps allow 15 seconds of
                // play.
                Do( "wait 0.05" );
            }
            return false;
        }

        /// <summary>
        /// True as soon as any cell that held the mark at the start holds something else. The
        /// comparison runs over the start board's rows and widths.
        /// </summary>
        private static bool Gone( string[] start, string[] board, char mark )
        {
            for ( int r = 0; r < start.Length; r++ )
            {
                for ( int x = 0; x < start[r].Length; x++ )
                {
                    if ( start[r][x] == mark && board[r][x] != mark )
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        // -2: no mark or no head; -1: no path; else the step's index.
        private static int FirstStep( string[] board, char mark )
        {
            // Example: rows "..F", "...", "H.." give h 3 and the head at (0, 0). The BFS first
            // reaches F at (2, 2) through the right neighbour, so the result is 1 and SteerTo taps
            // RightButton.
            int h = board.Length;
            Vector2Int head = new Vector2Int( -1, -1 );
            bool markLeft = false;
            for ( int r = 0; r < h; r++ )
            {
                for ( int x = 0; x < board[r].Length; x++ )
                {
                    if ( board[r][x] == 'H' )
                    {
                        // Rows come top first, so y is flipped to count up from the bottom row,
                        // matching Steps where up is +1. If several 'H' appear, the last one
                        // scanned wins.
                        head = new Vector2Int( x, h - 1 - r );
                    }
                    markLeft |= board[r][x] == mark;
                }
            }
            if ( !markLeft || head.x < 0 )
            {
                return -2;
            }
            // Maps each reached cell to the index of the first step that led there, and also
            // serves as the visited set. The head is never re-entered because Free rejects 'H'.
            Dictionary<Vector2Int, int> firstOf = new Dictionary<Vector2Int, int>();
            Queue<Vector2Int> queue = new Queue<Vector2Int>();
            for ( int d = 0; d < 4; d++ )
            {
                Vector2Int n = head + Steps[d];
                if ( Free( board, n, mark ) )
                {
                    firstOf[n] = d;
                    queue.Enqueue( n );
                }
            }
            while ( queue.Count > 0 )
            {
                Vector2Int c = queue.Dequeue();
                // The mark is tested when a cell is dequeued, not when it is enqueued. Free lets
                // mark cells into the queue for exactly this test.
                if ( board[h - 1 - c.y][c.x] == mark )
                {
                    return firstOf[c];
                }
                foreach ( Vector2Int s in Steps )
                {
                    Vector2Int n = c + s;
                    if ( !firstOf.ContainsKey( n ) && Free( board, n, mark ) )
                    {
                        // A cell inherits the first step of the cell it was reached from, so the
                        // answer is known the moment the mark is dequeued.
                        firstOf[n] = firstOf[c];
                        queue.Enqueue( n );
                    }
                }
            }
            return -1;
        }

        private static bool Free( string[] board, Vector2Int c, char mark )
        {
            int h = board.Length;
            // The width is taken from the first row, so all rows are treated as being as wide as
            // it.
            if ( c.x < 0 || c.y < 0 || c.y >= h || c.x >= board[0].Length )
            {
                return false;
            }
            char m = board[h - 1 - c.y][c.x];
            // Only empty cells and the target mark are passable; any other character, such as the
            // snake's body, blocks the path.
            return m == '.' || m == mark;
        }

        /// <summary>
        /// Shadows UnityEngine.Vector2Int inside Play. As a dictionary key it relies on the default
        /// struct equality over x and y.
        /// </summary>
        private struct Vector2Int
        {
            public readonly int x;
            public readonly int y;

            public Vector2Int( int x, int y )
            {
                this.x = x;
                this.y = y;
            }

            public static Vector2Int operator +( Vector2Int a, Vector2Int b )
            {
                return new Vector2Int( a.x + b.x, a.y + b.y );
            }
        }
    }
}
