/*
 * Callbacks for a dislike choice: the selected position with its value, or a cancel.
 */
namespace ByteDance.Union
{
    public interface IDislikeInteractionListener
    {
        void OnSelected(int position, string value);

        void OnCancel();
    }
}
