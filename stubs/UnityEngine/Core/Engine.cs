// Stand-in for the Unity engine: the player loop. It keeps the scene's objects, calls their messages in
// Unity's order each frame, steps coroutines and Invoke timers, destroys at the end of the frame and loads
// the scenes that the player (stubs/Player) registers as builders. Not a Unity API: the player drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private class Invocation
        {
            public MonoBehaviour owner;
            public string name;
            public MethodInfo method;
            public float time;
            public float repeat;
        }

        private class Scene
        {
            public int index;
            public string name;
            public Action build;
        }

        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<Invocation> _invokes = new List<Invocation>();
        private static readonly List<KeyValuePair<Object, float>> _destroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly List<Scene> _scenes = new List<Scene>();
        private static readonly List<AsyncOperation> _loads = new List<AsyncOperation>();
        private static int _building;

        // The length of one frame in unscaled seconds.
        public static float step = 1f / 30f;
        public static int frameCount { get; private set; }
        public static bool quitRequested { get; internal set; }
        public static readonly List<Exception> exceptions = new List<Exception>();

        // Raised with the scene's name after a scene is built.
        public static event Action<string> SceneLoaded;

        internal static IEnumerable<GameObject> AllGameObjects()
        {
            return _objects.Where( go => !go.destroyed ).ToArray();
        }

        internal static void Register( GameObject go )
        {
            _objects.Add( go );
        }

        public static void RegisterScene( int index, string name, Action build )
        {
            _scenes.RemoveAll( s => s.index == index );
            _scenes.Add( new Scene { index = index, name = name, build = build } );
        }

        // Runs code that creates objects as a scene load does: Awake and OnEnable run once it has
        // returned, so the objects can be wired to each other first.
        public static void Build( Action build )
        {
            _building++;
            try
            {
                build();
            }
            finally
            {
                _building--;
            }
            if ( _building == 0 )
            {
                foreach ( GameObject go in _objects.ToArray() )
                {
                    if ( go.activeInHierarchy )
                    {
                        ActivateComponents( go );
                    }
                }
            }
        }

        // Makes a prefab: an asset that is never active and is only cloned by Instantiate.
        public static GameObject CreatePrefab( string name, params Type[] components )
        {
            GameObject go = null;
            Build( () =>
            {
                go = new GameObject( name, components );
                go.isPrefab = true;
            } );
            return go;
        }

        // ---- lifecycle ----

        internal static void ComponentAdded( Component c )
        {
            if ( _building == 0 && c.gameObject.activeInHierarchy )
            {
                Behaviour b = c as Behaviour;
                if ( b != null )
                {
                    Awaken( b );
                }
            }
        }

        private static void ActivateComponents( GameObject go )
        {
            foreach ( Component c in go.components.ToArray() )
            {
                Behaviour b = c as Behaviour;
                if ( b != null && !b.destroyed && go.activeInHierarchy )
                {
                    Awaken( b );
                }
            }
        }

        private static void Awaken( Behaviour b )
        {
            if ( !b.awoken )
            {
                b.awoken = true;
                CallMessage( b, "Awake" );
            }
            if ( b.enabled && !b.enabledCalled && !b.destroyed && b.gameObject.activeInHierarchy )
            {
                CallEnable( b );
            }
        }

        internal static void CallEnable( Behaviour b )
        {
            b.enabledCalled = true;
            CallMessage( b, "OnEnable" );
        }

        internal static void CallDisable( Behaviour b )
        {
            if ( !b.enabledCalled )
            {
                return;
            }
            b.enabledCalled = false;
            CallMessage( b, "OnDisable" );
        }

        // Runs OnEnable/Awake or OnDisable for the objects whose activeInHierarchy changed.
        internal static void ActivationChanged( GameObject go, bool wasActive )
        {
            bool now = go.activeInHierarchy;
            if ( now == wasActive || _building > 0 )
            {
                return;
            }
            foreach ( Transform t in go.transform.Subtree().ToArray() )
            {
                GameObject g = t.gameObject;
                if ( now )
                {
                    if ( g.activeInHierarchy )
                    {
                        ActivateComponents( g );
                    }
                }
                else if ( g == go || g.activeSelf )
                {
                    foreach ( Component c in g.components.ToArray() )
                    {
                        Behaviour b = c as Behaviour;
                        if ( b != null )
                        {
                            CallDisable( b );
                            StopAllCoroutines( b as MonoBehaviour );
                        }
                    }
                }
            }
        }

        internal static object CallMessage( Behaviour b, string name )
        {
            if ( !( b is MonoBehaviour ) )
            {
                return null;
            }
            MethodInfo m = Messages.Find( b.GetType(), name );
            return m == null ? null : SafeCall( b, m, null );
        }

        // Calls into game code; an exception is logged and the frame goes on, as in Unity.
        internal static object SafeCall( object target, MethodInfo m, object[] args )
        {
            try
            {
                return m.Invoke( target, args );
            }
            catch ( TargetInvocationException e )
            {
                Debug.LogException( e.InnerException ?? e );
                return null;
            }
        }

        internal static void LogException( Exception e )
        {
            exceptions.Add( e );
        }

        // ---- frame loop ----

        private static IEnumerable<MonoBehaviour> Scripts()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach ( GameObject go in _objects.ToArray() )
            {
                if ( go.destroyed || !go.activeInHierarchy )
                {
                    continue;
                }
                foreach ( Component c in go.components )
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if ( mb != null )
                    {
                        list.Add( mb );
                    }
                }
            }
            return list;
        }

        // Runs one frame of `step` unscaled seconds.
        public static void Frame()
        {
            frameCount++;
            Time.Advance( step );

            foreach ( MonoBehaviour mb in Scripts() )
            {
                if ( mb.awoken && !mb.started && mb.isActiveAndEnabled )
                {
                    mb.started = true;
                    object r = CallMessage( mb, "Start" );
                    if ( r is IEnumerator )
                    {
                        StartCoroutine( mb, (IEnumerator)r );
                    }
                }
            }
            if ( Time.timeScale > 0f )
            {
                CallAll( "FixedUpdate" );
            }
            CallAll( "Update" );

            foreach ( Coroutine c in _coroutines.ToArray() )
            {
                if ( !c.done && ( c.owner == null || !c.owner.gameObject.activeInHierarchy ) )
                {
                    c.done = true;
                }
                if ( c.Ready( false ) )
                {
                    c.Step();
                }
            }

            foreach ( Invocation inv in _invokes.ToArray() )
            {
                if ( inv.owner == null )
                {
                    _invokes.Remove( inv );
                    continue;
                }
                if ( Time.time >= inv.time && _invokes.Contains( inv ) )
                {
                    if ( inv.repeat > 0f )
                    {
                        inv.time += inv.repeat;
                    }
                    else
                    {
                        _invokes.Remove( inv );
                    }
                    SafeCall( inv.owner, inv.method, null );
                }
            }

            CallAll( "LateUpdate" );

            foreach ( Coroutine c in _coroutines.ToArray() )
            {
                if ( c.WaitsForEndOfFrame && c.Ready( true ) )
                {
                    c.Step();
                }
            }
            _coroutines.RemoveAll( c => c.done );

            foreach ( KeyValuePair<Object, float> d in _destroyQueue.ToArray() )
            {
                if ( d.Value <= Time.time )
                {
                    _destroyQueue.Remove( d );
                    DestroyNow( d.Key );
                }
            }

            foreach ( AsyncOperation op in _loads.ToArray() )
            {
                if ( op.allowSceneActivation )
                {
                    _loads.Remove( op );
                    op.load();
                    op.done = true;
                }
            }
            Input.EndFrame();
        }

        private static void CallAll( string message )
        {
            foreach ( MonoBehaviour mb in Scripts() )
            {
                if ( mb.started && mb.isActiveAndEnabled )
                {
                    CallMessage( mb, message );
                }
            }
        }

        // Sends OnApplicationPause(paused) to every active script, as the phone does when the app
        // goes to the background and back.
        public static void ApplicationPause( bool paused )
        {
            foreach ( MonoBehaviour mb in Scripts() )
            {
                MethodInfo m = Messages.Find( mb.GetType(), "OnApplicationPause", new[] { typeof( bool ) } );
                if ( m != null && mb.isActiveAndEnabled )
                {
                    SafeCall( mb, m, new object[] { paused } );
                }
            }
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine( MonoBehaviour owner, IEnumerator routine )
        {
            if ( routine == null )
            {
                return null;
            }
            if ( !owner.gameObject.activeInHierarchy )
            {
                Debug.LogWarning( "Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!" );
                return null;
            }
            Coroutine c = new Coroutine( owner, routine );
            _coroutines.Add( c );
            c.Step();
            return c;
        }

        internal static void StopAllCoroutines( MonoBehaviour owner )
        {
            if ( ReferenceEquals( owner, null ) )
            {
                return;
            }
            foreach ( Coroutine c in _coroutines )
            {
                if ( ReferenceEquals( c.owner, owner ) )
                {
                    c.Stop();
                }
            }
        }

        // By name on scaled time; of overloads, the parameterless method is the one called.
        internal static void Invoke( MonoBehaviour owner, string name, float time, float repeat )
        {
            MethodInfo m = Messages.Find( owner.GetType(), name );
            if ( m == null )
            {
                Debug.LogError( "Trying to Invoke method: " + owner.GetType().Name + "." + name + " couldn't be called." );
                return;
            }
            _invokes.Add( new Invocation { owner = owner, name = name, method = m, time = Time.time + time, repeat = repeat } );
        }

        internal static void CancelInvoke( MonoBehaviour owner, string name )
        {
            _invokes.RemoveAll( i => ReferenceEquals( i.owner, owner ) && ( name == null || i.name == name ) );
        }

        // ---- destroy ----

        internal static void QueueDestroy( Object obj, float t )
        {
            _destroyQueue.Add( new KeyValuePair<Object, float>( obj, Time.time + Math.Max( 0f, t ) ) );
        }

        internal static void DestroyNow( Object obj )
        {
            if ( obj.destroyed )
            {
                return;
            }
            GameObject go = obj as GameObject;
            Component comp = obj as Component;
            if ( go != null )
            {
                List<Transform> subtree = go.transform.Subtree().ToList();
                if ( go.activeInHierarchy )
                {
                    foreach ( Transform t in subtree )
                    {
                        foreach ( Component c in t.gameObject.components.ToArray() )
                        {
                            if ( c is Behaviour )
                            {
                                CallDisable( (Behaviour)c );
                            }
                        }
                    }
                }
                foreach ( Transform t in subtree )
                {
                    foreach ( Component c in t.gameObject.components.ToArray() )
                    {
                        EndComponent( c );
                    }
                    t.gameObject.destroyed = true;
                    _objects.Remove( t.gameObject );
                }
                go.transform.DetachFromParent();
            }
            else if ( comp != null )
            {
                if ( comp is Transform )
                {
                    Debug.LogError( "Can't destroy Transform component of '" + comp.name + "'." );
                    return;
                }
                if ( comp is Behaviour && comp.gameObject.activeInHierarchy )
                {
                    CallDisable( (Behaviour)comp );
                }
                EndComponent( comp );
                comp.gameObject.components.Remove( comp );
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void EndComponent( Component c )
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if ( mb != null )
            {
                if ( mb.awoken )
                {
                    CallMessage( mb, "OnDestroy" );
                }
                StopAllCoroutines( mb );
                CancelInvoke( mb, null );
            }
            c.destroyed = true;
        }

        // ---- scenes ----

        internal static string loadedLevelName = string.Empty;

        private static Scene FindScene( int index, string name )
        {
            Scene s = _scenes.FirstOrDefault( x => name != null ? x.name == name : x.index == index );
            if ( s == null )
            {
                Debug.LogError( "Scene '" + ( name ?? index.ToString() ) + "' couldn't be loaded because it has not been added to the build settings." );
            }
            return s;
        }

        internal static AsyncOperation LoadAsync( int index, string name )
        {
            Scene s = FindScene( index, name );
            AsyncOperation op = new AsyncOperation();
            op.load = () => Load( s );
            if ( s != null )
            {
                _loads.Add( op );
            }
            return op;
        }

        // Loads a scene now: every root not kept by DontDestroyOnLoad goes, then the builder runs.
        public static void LoadScene( int index )
        {
            Load( FindScene( index, null ) );
        }

        private static void Load( Scene s )
        {
            if ( s == null )
            {
                return;
            }
            foreach ( GameObject go in _objects.ToArray() )
            {
                if ( !go.destroyed && go.transform.parent == null && !go.keptOnLoad && !go.isPrefab )
                {
                    DestroyNow( go );
                }
            }
            loadedLevelName = s.name;
            Build( s.build );
            if ( SceneLoaded != null )
            {
                SceneLoaded( s.name );
            }
        }

        // Ends everything: every object, prefabs and kept ones too, and the clocks; for a fresh start.
        public static void Reset()
        {
            foreach ( GameObject go in _objects.ToArray() )
            {
                if ( !go.destroyed && go.transform.parent == null )
                {
                    DestroyNow( go );
                }
            }
            _objects.Clear();
            _coroutines.Clear();
            _invokes.Clear();
            _destroyQueue.Clear();
            _loads.Clear();
            _scenes.Clear();
            exceptions.Clear();
            loadedLevelName = string.Empty;
            frameCount = 0;
            quitRequested = false;
            SceneLoaded = null;
            Time.Reset();
            Input.Reset();
            QualitySettings.Reset();
        }
    }
}
