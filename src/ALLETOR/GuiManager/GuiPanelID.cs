namespace ALLETOR.GuiManager
{
    /// <summary>
    /// Panel ids as an enum; the panels themselves are opened by their string ids, and NONE is the
    /// only value fields of this type hold.
    /// </summary>
    public enum GuiPanelID
    {
        NONE = 0
    }
}
