namespace ALLETOR.GuiManager
{
    /// <summary>
    /// GUI panel type
    /// </summary>
    public enum PanelType
    {
        /// <summary>
        /// Normal panel (scenes and other default stuff)
        /// </summary>
        NormalPanel = 0,

        /// <summary>
        /// Popup panel
        /// </summary>
        PopupPanel = 1
    }
}
