using Prime31;

/// <summary>
/// Sign-in state, achievements and the leaderboard/achievement screens, over Google Play Game
/// Services.
/// </summary>
public class SocialManager
{
    public bool IsLoggedIn()
    {
        return PlayGameServices.isSignedIn();
    }

    /// <summary>
    /// The achievement's Play id is PluginManager.Achievements at the enum's value. A percent of
    /// 100 or more (the game passes 101) unlocks it; a smaller value adds that many steps to an
    /// incremental achievement.
    /// </summary>
    public void ReportAchievement(eAchievement achievement, int percent)
    {
        string achievementId = PluginManager.Achievements[(int)achievement];

        if (percent >= 100)
        {
            PlayGameServices.unlockAchievement(achievementId, true);
        }
        else
        {
            PlayGameServices.incrementAchievement(achievementId, percent);
        }
    }

    public void ShowLeaderboards()
    {
        PlayGameServices.showLeaderboards();
    }

    public void ShowAchievements()
    {
        PlayGameServices.showAchievements();
    }
}
