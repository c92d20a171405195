/// <summary>
/// Bounds of the advanced hints (PrefsManager.GetAdvancedTutorial, 0 to 5) as PreGameOverController
/// reads them: a pending advanced hint always leads to the hints screen.
/// </summary>
public enum UITutorialSeen
{
    TileHurt = 0,
    TileGen = 5
}
