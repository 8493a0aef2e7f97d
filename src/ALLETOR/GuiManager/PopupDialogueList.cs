namespace ALLETOR.GuiManager
{
    /// <summary>
    /// Ids of dialogue popups, equal to the ids the popups are opened with elsewhere.
    /// </summary>
    public static class PopupDialogueList
    {
        public const string ShopPopup = "Shop Popup";
    }
}
