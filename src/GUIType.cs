/// <summary>
/// Identifies UI screens, with None last; GUIAnimationState tracks a screen's show/hide transitions
/// and its initialization.
/// </summary>
public enum GUIType
{   
    MainMenu = 0,
    Options = 1,
    InGame = 2,
    PreGameOver = 3,
    GameHints = 4,
    GameOver = 5,
    WorldSelection = 6,
    CharaSelection = 7,
    CharaSpin = 8,
    CharaWin = 9,
    None = 10
}

public enum GUIAnimationState
{
    Shown,
    Hidden,
    Hiding,
    Showing,
    Initializing
}
