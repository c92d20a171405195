// Stand-in for the Unity engine: the base of the game's scripts, with coroutines and Invoke by name.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine( IEnumerator routine )
        {
            return Engine.StartCoroutine( this, routine );
        }

        public void StopCoroutine( Coroutine routine )
        {
            if ( routine != null )
            {
                routine.Stop();
            }
        }

        public void StopAllCoroutines()
        {
            Engine.StopAllCoroutines( this );
        }

        public void Invoke( string methodName, float time )
        {
            Engine.Invoke( this, methodName, time, -1f );
        }

        public void InvokeRepeating( string methodName, float time, float repeatRate )
        {
            Engine.Invoke( this, methodName, time, repeatRate );
        }

        public void CancelInvoke()
        {
            Engine.CancelInvoke( this, null );
        }

        public void CancelInvoke( string methodName )
        {
            Engine.CancelInvoke( this, methodName );
        }
    }
}
