// Stand-in for the ironSource ads SDK: the calls the game makes on IronSource.Agent.
public interface IronSourceIAgent
{
    string getAdvertiserId();
    void setUserId(string userId);
    void init(string appKey, params string[] adUnits);
    void validateIntegration();
    void onApplicationPause(bool pause);

    bool isInterstitialReady();
    void loadInterstitial();
    void showInterstitial();

    bool isRewardedVideoAvailable();
    void showRewardedVideo();
}
