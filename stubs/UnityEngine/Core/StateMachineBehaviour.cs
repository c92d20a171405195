// Stand-in for the Unity engine: a script on an animator state; no animator runs here, so nothing calls it.
namespace UnityEngine
{
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
        {
        }
    }
}
