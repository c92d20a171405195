using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One platform's achievement definitions, by kind. Game copies the ones for the selected
/// character at the start of each game and never changes these.
/// </summary>
public class AchievementListManager : ScriptableObject
{
    // Lists start empty, as Unity serializes them: Game walks every list at each start.
    public List<PickUpCharAchievement> pickUpAchievements = new List<PickUpCharAchievement>();
    public List<CrashAchievement> crashAchievements = new List<CrashAchievement>();
    public List<FallAchievement> fallAchievements = new List<FallAchievement>();
    public List<ExplodeAchievement> explodeAchievements = new List<ExplodeAchievement>();
    public List<ElectrocuteAchievement> electrocuteAchievements = new List<ElectrocuteAchievement>();
    public List<GetItemAchievement> getItemAchievements = new List<GetItemAchievement>();
}
