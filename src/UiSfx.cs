/// <summary>
/// The world selection's name for AudioControl.AUDIOUI ids.
/// </summary>
public enum UiSfx
{
    START = (int)AudioControl.AUDIOUI.OPTION_2,
    TAP = (int)AudioControl.AUDIOUI.SCROLL_5
}
