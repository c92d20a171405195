// Stand-in for the Unity engine: a running coroutine, stepped by the frame loop.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal bool done;
        internal int lastStepFrame = -1;
        private float _resumeTime = -1f;
        private bool _atEndOfFrame;
        private Coroutine _waitCoroutine;
        private AsyncOperation _waitOperation;

        internal Coroutine( MonoBehaviour owner, IEnumerator routine )
        {
            this.owner = owner;
            _stack.Push( routine );
        }

        internal void Stop()
        {
            done = true;
        }

        internal bool WaitsForEndOfFrame
        {
            get { return _atEndOfFrame; }
        }

        internal bool Ready( bool endOfFrame )
        {
            if ( done || lastStepFrame == Engine.frameCount )
            {
                return false;
            }
            if ( _atEndOfFrame )
            {
                return endOfFrame;
            }
            if ( endOfFrame )
            {
                return false;
            }
            if ( _waitCoroutine != null )
            {
                return _waitCoroutine.done;
            }
            if ( _waitOperation != null )
            {
                return _waitOperation.isDone;
            }
            return Time.time >= _resumeTime;
        }

        // Runs the routine up to its next yield; a yielded IEnumerator runs nested at once.
        internal void Step()
        {
            lastStepFrame = Engine.frameCount;
            _atEndOfFrame = false;
            _waitCoroutine = null;
            _waitOperation = null;
            _resumeTime = -1f;
            while ( !done )
            {
                IEnumerator top = _stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch ( System.Exception e )
                {
                    Debug.LogException( e );
                    done = true;
                    return;
                }
                if ( !more )
                {
                    _stack.Pop();
                    if ( _stack.Count == 0 )
                    {
                        done = true;
                    }
                    continue;
                }
                object y = top.Current;
                if ( y is IEnumerator )
                {
                    _stack.Push( (IEnumerator)y );
                    continue;
                }
                if ( y is WaitForSeconds )
                {
                    _resumeTime = Time.time + ( (WaitForSeconds)y ).seconds;
                }
                else if ( y is WaitForEndOfFrame )
                {
                    _atEndOfFrame = true;
                }
                else if ( y is Coroutine )
                {
                    _waitCoroutine = (Coroutine)y;
                }
                else if ( y is AsyncOperation )
                {
                    _waitOperation = (AsyncOperation)y;
                }
                return;
            }
        }
    }
}
