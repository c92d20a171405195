using System;

/// <summary>
/// Achievement for nodes caught in a bomb blast. Game counts a node when character is "" or
/// the caught node's character, among the definitions kept for the selected character.
/// Game unlocks a non-incremental one when quantity reaches required, and reports an incremental
/// one's quantity at game over.
/// </summary>
[Serializable]
public class ExplodeAchievement
{
    // Strings start empty, as Unity serializes them: Game compares them with string.Empty.
    public string achievementKey = string.Empty;
    public string character = string.Empty;
    public bool incremental;
    public int quantity;
    public int required;

    public ExplodeAchievement()
    {
    }

    /// <summary>
    /// Game counts on copies, so the shared definitions are never changed.
    /// </summary>
    public ExplodeAchievement(ExplodeAchievement other)
    {
        achievementKey = other.achievementKey;
        character = other.character;
        incremental = other.incremental;
        quantity = other.quantity;
        required = other.required;
    }
}
