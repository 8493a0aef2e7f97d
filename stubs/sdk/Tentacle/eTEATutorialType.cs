// Stand-in for the Tentacle analytics SDK (ByteDance "TEA" events): tutorial step types. The game
// passes them where an int guide id is expected, so they are int constants.
namespace TentacleSDK
{
    public static class eTEATutorialType
    {
        /// <summary>
        /// The SDK's own value is not known. 3 is the guide id that the game's other tutorial
        /// reports leave free for this step (1 ingame, 2 feed, 4 create; this one is the level
        /// select step between them).
        /// </summary>
        public const int TEATutorialTypeCustom = 3;
    }
}
