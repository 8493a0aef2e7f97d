// Stand-in for the Prime31 Google Play Game Services plugin: the player's state of one
// achievement.
namespace Prime31
{
    public class GPGAchievementMetadata
    {
        public string achievementId;
        public bool revealed;
        public bool unlocked;
        public int completedSteps;
    }
}
