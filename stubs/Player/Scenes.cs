// Stand-in for the Unity player: the scenes of the build, made in code instead of loaded from files.
using UnityEngine;

namespace Player
{
    public static class Scenes
    {
        public static void Register()
        {
            Engine.RegisterScene( 0, "Loading", () => { } );
        }
    }
}
