// Stand-in for the Unity engine: a scene load in the background; it finishes once activation is allowed.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        internal System.Action load;

        public bool allowSceneActivation = true;

        public bool isDone
        {
            get { return done; }
        }
    }
}
