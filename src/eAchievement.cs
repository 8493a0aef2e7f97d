/// <summary>
/// Achievements by index into PluginManager.Achievements. AchievementManager reports three tiered
/// series by casting from their first index (11, 18 and 23) upwards and looks others up by name;
/// each member is named after the counter and the tier bound it is reached at. The numbers are
/// the indexes that code casts from, so they must not change.
/// </summary>
public enum eAchievement
{
    // AchievementManager.savedHeroes, bounds 100, 300, 500, 1000.
    SavedHeroes100 = 11,
    SavedHeroes300 = 12,
    SavedHeroes500 = 13,
    SavedHeroes1000 = 14,

    // AchievementManager.splashedHeroes, bounds 100, 300, 500.
    SplashedHeroes100 = 18,
    SplashedHeroes300 = 19,
    SplashedHeroes500 = 20,

    // Checkpoint uses (AchievementManager.usedCheckpoint), bounds 10, 50, 100.
    UsedCheckpoint10 = 23,
    UsedCheckpoint50 = 24,
    UsedCheckpoint100 = 25,
}
