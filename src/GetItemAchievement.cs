using System;

/// <summary>
/// Achievement for picking up items that match item (one item or a group such as AnyCash).
/// Game unlocks a non-incremental one when quantity reaches required, and reports an incremental
/// one's quantity at game over. character limits it to games with that character ("" = any).
/// </summary>
[Serializable]
public class GetItemAchievement
{
    // Strings start empty, as Unity serializes them: Game compares them with string.Empty.
    public string achievementKey = string.Empty;
    public string character = string.Empty;
    public bool incremental;
    public int quantity;
    public int required;
    public ItemType item;

    public GetItemAchievement()
    {
    }

    /// <summary>
    /// Game counts on copies, so the shared definitions are never changed.
    /// </summary>
    public GetItemAchievement(GetItemAchievement other)
    {
        achievementKey = other.achievementKey;
        character = other.character;
        incremental = other.incremental;
        quantity = other.quantity;
        required = other.required;
        item = other.item;
    }
}
