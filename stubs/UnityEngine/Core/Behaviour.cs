// Stand-in for the Unity engine: a component that can be enabled and disabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        private bool _enabled = true;
        // Awake has run, OnEnable has run without a matching OnDisable, Start has run.
        internal bool awoken;
        internal bool enabledCalled;
        internal bool started;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if ( _enabled == value )
                {
                    return;
                }
                _enabled = value;
                if ( awoken && _gameObject != null && _gameObject.activeInHierarchy && !destroyed )
                {
                    if ( value )
                    {
                        Engine.CallEnable( this );
                    }
                    else
                    {
                        Engine.CallDisable( this );
                    }
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return _enabled && !destroyed && _gameObject != null && _gameObject.activeInHierarchy; }
        }
    }
}
