// Stand-in for the Unity player: one run of the game. It turns typed commands into frames with touches
// and keys, and after each command prints what changed on the screen: label texts, log lines, scene
// loads and the game state.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Player
{
    public class Session
    {
        private readonly TextWriter _out;
        private readonly Dictionary<TextMesh, string> _texts = new Dictionary<TextMesh, string>();
        private readonly Dictionary<TextMesh, float> _printed = new Dictionary<TextMesh, float>();
        private string _state = string.Empty;
        public bool quit;

        public Session( TextWriter output, int seed )
        {
            _out = output;
            Engine.Reset();
            UnityEngine.Random.InitState( seed );
            Debug.logHandler = ( text, type ) => _out.WriteLine( "log: " + text );
            Engine.SceneLoaded += name => _out.WriteLine( "scene: " + name );
            Scenes.Register();
        }

        // Loads the first scene, as the phone does when the app opens.
        public void Start()
        {
            Engine.LoadScene( 0 );
            Report();
        }

        public void Do( string line )
        {
            string[] w = line.Trim().Split( new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries );
            if ( w.Length == 0 || w[0].StartsWith( "#" ) )
            {
                return;
            }
            _out.WriteLine( "> " + line.Trim() );
            try
            {
                Run( w );
            }
            catch ( FormatException )
            {
                _out.WriteLine( "? " + Usage );
            }
            catch ( IndexOutOfRangeException )
            {
                _out.WriteLine( "? " + Usage );
            }
            Report();
        }

        public const string Usage = "wait S | tap NAME | tap X Y | hold NAME S | hold X Y S | swipe left|right|up|down | drag X1 Y1 X2 Y2 | key escape | pause | resume | show | quit";

        private void Run( string[] w )
        {
            switch ( w[0] )
            {
                case "wait":
                    Wait( Number( w[1] ) );
                    break;
                case "tap":
                    if ( w.Length == 3 && IsNumber( w[1] ) )
                    {
                        Press( new Vector2( Number( w[1] ), Number( w[2] ) ), 0f );
                    }
                    else
                    {
                        PressCollider( w[1], 0f );
                    }
                    break;
                case "hold":
                    if ( w.Length == 4 && IsNumber( w[1] ) )
                    {
                        Press( new Vector2( Number( w[1] ), Number( w[2] ) ), Number( w[3] ) );
                    }
                    else
                    {
                        PressCollider( w[1], Number( w[2] ) );
                    }
                    break;
                case "swipe":
                    Swipe( w[1] );
                    break;
                case "drag":
                    Drag( new Vector2( Number( w[1] ), Number( w[2] ) ), new Vector2( Number( w[3] ), Number( w[4] ) ) );
                    break;
                case "key":
                    if ( w[1] != "escape" && w[1] != "back" )
                    {
                        throw new FormatException();
                    }
                    Input.PressKey( KeyCode.Escape );
                    Frame();
                    break;
                case "pause":
                    Engine.ApplicationPause( true );
                    break;
                case "resume":
                    Engine.ApplicationPause( false );
                    Frame();
                    break;
                case "show":
                    Show();
                    break;
                case "quit":
                    quit = true;
                    break;
                default:
                    throw new FormatException();
            }
            if ( Engine.quitRequested )
            {
                quit = true;
            }
        }

        private static bool IsNumber( string s )
        {
            float f;
            return float.TryParse( s, NumberStyles.Float, CultureInfo.InvariantCulture, out f );
        }

        private static float Number( string s )
        {
            return float.Parse( s, NumberStyles.Float, CultureInfo.InvariantCulture );
        }

        // Runs frames for that many unscaled seconds, so a paused game still waits.
        public void Wait( float seconds )
        {
            int frames = Mathf.Max( 1, Mathf.RoundToInt( seconds / Engine.step ) );
            for ( int i = 0; i < frames && !Engine.quitRequested; i++ )
            {
                Frame();
            }
        }

        private static Touch Finger( Vector2 position, Vector2 delta, TouchPhase phase )
        {
            // Every touch here has fingerId 0, tapCount 1 and deltaTime of one engine step; in
            // Unity tapCount counts quick successive taps, so two taps in a row here still read 1
            // each.
            return new Touch { fingerId = 0, position = position, deltaPosition = delta, deltaTime = Engine.step, tapCount = 1, phase = phase };
        }

        // A finger down, held for the given seconds, and up again at one point.
        private void Press( Vector2 position, float seconds )
        {
            Input.SetTouches( Finger( position, Vector2.zero, TouchPhase.Began ) );
            Frame();
            int frames = Mathf.RoundToInt( seconds / Engine.step );
            for ( int i = 0; i < frames; i++ )
            {
                Input.SetTouches( Finger( position, Vector2.zero, TouchPhase.Stationary ) );
                Frame();
            }
            Input.SetTouches( Finger( position, Vector2.zero, TouchPhase.Ended ) );
            Frame();
            Input.SetTouches();
        }

        private void PressCollider( string name, float seconds )
        {
            Vector2? point = ScreenPointOf( name );
            if ( point == null )
            {
                _out.WriteLine( "no active collider named " + name + " on the screen" );
                return;
            }
            Press( point.Value, seconds );
        }

        // The screen point of the named active collider, through the first camera whose ray there hits it.
        public static Vector2? ScreenPointOf( string name )
        {
            Camera[] cameras = UnityEngine.Object.FindObjectsOfType<Camera>().Where( c => c.enabled ).OrderByDescending( c => c.depth ).ToArray();
            foreach ( Collider col in UnityEngine.Object.FindObjectsOfType<Collider>() )
            {
                if ( !col.enabled || col.gameObject.name != name )
                {
                    continue;
                }
                foreach ( Camera cam in cameras )
                {
                    Vector3 p = cam.WorldToScreenPoint( col.bounds.center );
                    if ( p.x < 0 || p.y < 0 || p.x > Screen.width || p.y > Screen.height )
                    {
                        continue;
                    }
                    if ( Physics.RaycastAll( cam.ScreenPointToRay( p ), float.PositiveInfinity, 1 << col.gameObject.layer ).Any( h => h.collider == col ) )
                    {
                        return new Vector2( p.x, p.y );
                    }
                }
            }
            return null;
        }

        private void Swipe( string direction )
        {
            Vector2 d;
            switch ( direction )
            {
                case "left": d = new Vector2( -1f, 0f ); break;
                case "right": d = new Vector2( 1f, 0f ); break;
                case "up": d = new Vector2( 0f, 1f ); break;
                case "down": d = new Vector2( 0f, -1f ); break;
                default: throw new FormatException();
            }
            Vector2 center = new Vector2( Screen.width / 2f, Screen.height / 2f );
            Drag( center - d * 150f, center + d * 150f );
        }

        // A finger down at one point, moved to the other over a quarter second, and up.
        private void Drag( Vector2 from, Vector2 to )
        {
            const int steps = 8;
            Input.SetTouches( Finger( from, Vector2.zero, TouchPhase.Began ) );
            Frame();
            Vector2 last = from;
            for ( int i = 1; i <= steps; i++ )
            {
                Vector2 p = Vector2.Lerp( from, to, (float)i / steps );
                Input.SetTouches( Finger( p, p - last, TouchPhase.Moved ) );
                Frame();
                last = p;
            }
            Input.SetTouches( Finger( to, Vector2.zero, TouchPhase.Ended ) );
            Frame();
            Input.SetTouches();
        }

        public static string PathOf( Transform t )
        {
            return t.parent == null ? t.gameObject.name : PathOf( t.parent ) + "/" + t.gameObject.name;
        }

        // The board as the Game scene holds it, one line a row, the top row first: H head, o body,
        // F food, # obstacle, $ coin, M moving cash, I ice, L lightning, B bomb, + edge, . empty.
        public static string[] Board()
        {
            Game game = UnityEngine.Object.FindObjectOfType<Game>();
            System.Reflection.FieldInfo field = typeof( Game ).GetField( "gameMatrix", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic );
            Array matrix = game == null ? null : field.GetValue( game ) as Array;
            if ( matrix == null )
            {
                return new string[0];
            }
            const string marks = ".Ho#F$+LBMI";
            char[,] cells = new char[matrix.GetLength( 0 ), matrix.GetLength( 1 )];
            for ( int y = 0; y < cells.GetLength( 1 ); y++ )
            {
                for ( int x = 0; x < cells.GetLength( 0 ); x++ )
                {
                    object cell = matrix.GetValue( x, y );
                    cells[x, y] = marks[(int)cell.GetType().GetField( "code" ).GetValue( cell )];
                }
            }
            // The snake is kept apart from the board's cells.
            Snake snake = typeof( Game ).GetField( "_theSnake", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic ).GetValue( game ) as Snake;
            if ( snake != null )
            {
                foreach ( Snake.SnakeNode node in snake.GetNodes() )
                {
                    PositionVector p = node.position;
                    if ( node.initialized && p.x >= 0 && p.y >= 0 && p.x < cells.GetLength( 0 ) && p.y < cells.GetLength( 1 ) )
                    {
                        cells[p.x, p.y] = node == snake.GetNode( 0 ) ? 'H' : 'o';
                    }
                }
            }
            List<string> rows = new List<string>();
            for ( int y = cells.GetLength( 1 ) - 1; y >= 0; y-- )
            {
                char[] row = new char[cells.GetLength( 0 )];
                for ( int x = 0; x < row.Length; x++ )
                {
                    row[x] = cells[x, y];
                }
                rows.Add( new string( row ) );
            }
            return rows.ToArray();
        }

        // The board, then the active objects with their positions, colliders and texts.
        private void Show()
        {
            foreach ( string row in Board() )
            {
                _out.WriteLine( "board " + row );
            }
            foreach ( Transform t in UnityEngine.Object.FindObjectsOfType<Transform>() )
            {
                Vector3 p = t.position;
                string line = PathOf( t ) + string.Format( CultureInfo.InvariantCulture, " ({0:0.##}, {1:0.##}, {2:0.##})", p.x, p.y, p.z );
                Collider c = t.GetComponent<Collider>();
                if ( c != null && c.enabled )
                {
                    line += " [collider]";
                }
                TextMesh tm = t.GetComponent<TextMesh>();
                if ( tm != null && !string.IsNullOrEmpty( tm.text ) )
                {
                    line += " \"" + tm.text + "\"";
                }
                _out.WriteLine( line );
            }
        }

        // Prints the label texts that changed on active objects and the game state when it changed. Between
        // commands a label is printed at most twice a second, so a running count shows its steps.
        public void Report()
        {
            Report( true );
        }

        private void Report( bool all )
        {
            foreach ( TextMesh tm in UnityEngine.Object.FindObjectsOfType<TextMesh>() )
            {
                string old;
                float printed;
                if ( _texts.TryGetValue( tm, out old ) && old == tm.text )
                {
                    continue;
                }
                if ( !all && _printed.TryGetValue( tm, out printed ) && Time.unscaledTime - printed < 0.5f )
                {
                    continue;
                }
                _texts[tm] = tm.text;
                _printed[tm] = Time.unscaledTime;
                if ( !string.IsNullOrEmpty( tm.text ) || old != null )
                {
                    _out.WriteLine( "text " + PathOf( tm.transform ) + ": \"" + tm.text + "\"" );
                }
            }
            string state = GameStateManager.instance == null ? string.Empty : GameStateManager.instance.state.ToString();
            if ( state != _state )
            {
                _state = state;
                _out.WriteLine( "state: " + state );
            }
        }

        private void Frame()
        {
            Engine.Frame();
            Report( false );
        }
    }
}
