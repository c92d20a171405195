using System;

/// <summary>
/// Achievement for losing nodes to lightning.
/// Game unlocks a non-incremental one when quantity reaches required, and reports an incremental
/// one's quantity at game over. character limits it to games with that character ("" = any).
/// </summary>
[Serializable]
public class ElectrocuteAchievement
{
    // Strings start empty, as Unity serializes them: Game compares them with string.Empty.
    public string achievementKey = string.Empty;
    public string character = string.Empty;
    public bool incremental;
    public int quantity;
    public int required;

    public ElectrocuteAchievement()
    {
    }

    /// <summary>
    /// Game counts on copies, so the shared definitions are never changed.
    /// </summary>
    public ElectrocuteAchievement(ElectrocuteAchievement other)
    {
        achievementKey = other.achievementKey;
        character = other.character;
        incremental = other.incremental;
        quantity = other.quantity;
        required = other.required;
    }
}
