// Stand-in for the Unity engine: an animator. No state machine runs; it keeps its parameters, the last
// trigger and its speed.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
        private readonly HashSet<string> _triggers = new HashSet<string>();

        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        public AnimatorUpdateMode updateMode;

        public void SetBool( string name, bool value )
        {
            _parameters[name] = value;
        }

        public void SetInteger( string name, int value )
        {
            _parameters[name] = value;
        }

        public void SetTrigger( string name )
        {
            _triggers.Add( name );
        }

        public void ResetTrigger( string name )
        {
            _triggers.Remove( name );
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo( int layerIndex )
        {
            return new AnimatorStateInfo();
        }
    }
}
