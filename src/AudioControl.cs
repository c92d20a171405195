/// <summary>
/// Holds the ids of the UI sounds; UiSfx and UISounds are other names for the same ids.
/// </summary>
public static class AudioControl
{
    /// <summary>
    /// Indices into SoundManager's UI clips, suffixed with the index. Literal callers use the
    /// rest: 3 and 4 coins, 6 new best score, 7 score counted.
    /// </summary>
    public enum AUDIOUI
    {
        STORE_0 = 0, // a prize shown
        OPTION_1 = 1, // a toggle (options ticks, equipping a character)
        OPTION_2 = 2, // a button
        SCROLL_5 = 5 // the selection moved (world map, carousel)
    }
}
