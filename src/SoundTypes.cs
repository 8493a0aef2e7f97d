/*
 * Sound identifiers for effects, loops and character reactions, numbered in declaration order.
 */
using System;

[Serializable]
public enum SoundTypes {
    /// <summary>
    /// none is -1, so smallCandyPickUpSound becomes 0 and each later member counts up by one;
    /// inserting a member in the middle renumbers every member after it.
    /// </summary>
    none = -1,
    smallCandyPickUpSound,
    normalCandyPickUpSound,
    bigCandyPickUpSound,
    mapPanelSwapSound,
    CCPanelSwapSound,
    CardSelectionSound,
    characterDeathSplashSound,
    stargateStartSound,
    stargateFinishSound,
    boostPaySoundEffect,
    failedResultsPanelSound,
    gainedStarSound,
    lightSpeedLoopSound,
    generalPopUpSound,
    positivePopUpSound,
    jetPackLoopSound,
    laserLoopSound,
    spinWheelClikcSound,
    levelButtonClicked,
    levelButtonFailed,
    LevelEditorItemSelect,
    LevelEditorDraw,
    characterGroundSplashSound,
    tankOpen,
    tankAppear,
    tankPop,
    SpinnerSpin,
    SpinnerWin,
    characterHappy,
    characterSad,
    characterIdle,
    characterAnimJumpUp,
    thumbsUp,
    thumbsDown,
    inJelly,
    tankAppearVar,
    glassPlatform
}
