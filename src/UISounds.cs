/// <summary>
/// The character carousel's name for AudioControl.AUDIOUI ids.
/// </summary>
public enum UISounds
{
    CharaSelectedChange = (int)AudioControl.AUDIOUI.OPTION_1,
    ScrollChange = (int)AudioControl.AUDIOUI.SCROLL_5
}
