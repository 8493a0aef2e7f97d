namespace ALLETOR.GuiManager
{
    /// <summary>
    /// Ids of popups, equal to the ids the popups are opened with elsewhere.
    /// </summary>
    public static class PopupID
    {
        public const string TutorialPopup = "TutorialPopup";
    }
}
