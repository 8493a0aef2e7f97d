/// <summary>
/// Popup whose Rate and DontAskAgain handlers are empty, so both buttons have no effect.
/// </summary>
public class ReviewPopupController : DashGuiPopup {
    public void Rate() {
    }

    public void DontAskAgain() {
    }
}
