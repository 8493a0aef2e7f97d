namespace ALLETOR.GuiManager
{
    /// <summary>
    /// Ids of panels, equal to the ids the panels are opened with elsewhere.
    /// </summary>
    public static class PanelID
    {
        public const string LaborContainer = "LaborContainer";
        public const string LevelSelectorPanel = "LevelSelectorPanel";
    }
}
