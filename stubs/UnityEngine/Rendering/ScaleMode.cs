// Stand-in for the Unity engine: how an image fits a rectangle (used by the game as a setting).
namespace UnityEngine
{
    public enum ScaleMode
    {
        StretchToFill = 0,
        ScaleAndCrop = 1,
        ScaleToFit = 2
    }
}
