// Replacement for the maker's ads/store library: its BxLib.Util namespace, which the game imports
// (CarouselController) and of which it calls nothing.
namespace BxLib.Util
{
    public static class UtilNamespace
    {
    }
}
