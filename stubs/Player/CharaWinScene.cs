// Stand-in for the Unity player: the "CharaWinScene" scene, where the character spin would run. The spin's
// own scripts are not among the game's sources and nothing there names an object of this scene, so it
// holds nothing: its screen (GUIType.CharaSpin) is in the persistent GUI.
namespace Player
{
    public static class CharaWinScene
    {
        public static void Build()
        {
        }
    }
}
