/*
 * Callbacks with no arguments for an interaction ad being clicked, shown or dismissed.
 */
namespace ByteDance.Union
{
    public interface IInteractionAdInteractionListener
    {
        void OnAdClicked();

        void OnAdShow();

        void OnAdDismiss();
    }
}
