/*
 * Callbacks for a banner ad being clicked or shown, each given an integer type code.
 */
namespace ByteDance.Union
{
    public interface IBannerAdInteractionListener
    {
        void OnAdClicked(int type);

        void OnAdShow(int type);
    }
}
