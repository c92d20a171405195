// Stand-in for the Unity engine: the state an animator layer is in; no state runs here, so none matches.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public bool IsName( string name )
        {
            return false;
        }
    }
}
