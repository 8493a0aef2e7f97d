/// <summary>
/// Achievements by index into PluginManager.Achievements. AchievementManager reports three tiered
/// series by casting from their first index (11, 18 and 23) upwards and looks others up by name.
/// No member is named by the code, so the enum has none; the casts give the numbers.
/// </summary>
public enum eAchievement
{
}
