// Stand-in for the Unity engine: waits a number of scaled seconds, so it stalls while timeScale is 0.
namespace UnityEngine
{
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds( float seconds )
        {
            this.seconds = seconds;
        }
    }
}
