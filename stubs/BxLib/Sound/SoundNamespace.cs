// Replacement for the maker's ads/store library: its BxLib.Sound namespace, which the game imports
// (CarouselController) and of which it calls nothing.
namespace BxLib.Sound
{
    public static class SoundNamespace
    {
    }
}
