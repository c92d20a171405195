// Stands in for the maker's ads library listener interface (BxLib): the ad-closed callbacks a screen receives.

/// <summary>
/// A receiver of the ads library's callbacks, registered with BxAds.AddListener. Each method is
/// called when the matching ad has closed (here at once, as no ad is ever shown).
/// </summary>
public interface IBXListener
{
    void onAdLoadClosed();

    void onAdExitClosed();

    void onAdWinClosed();

    void onAdLoseClosed();

    void onAdRewardedClosed();
}
