// Stand-in for the Unity engine: the UnityEngine.EventSystems namespace, which one file imports and
// nothing uses.
namespace UnityEngine.EventSystems
{
    public class EventSystem : UnityEngine.Behaviour
    {
    }
}
