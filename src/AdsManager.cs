using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// Shows a bottom banner, and an interstitial every third game over in this scene.
/// </summary>
public class AdsManager : MonoBehaviour {
    #region INTERNAL DATA

    int adsCount;
    private BannerView bannerView;
    private InterstitialAd interstitial;
    EventDispatcher eventDispatcher;
    #endregion

    #region UNITY

    private void Start() {
        CacheDependencies();
        RegisterListeners();
        Initialize();
    }

    #endregion

    #region CALLBACKS

    void CacheDependencies() {
        eventDispatcher = SingletonBehaviour<EventDispatcher>.Instance;
    }

    void RegisterListeners() {
        eventDispatcher.RegisterListener(
            gameEvent: GameEvent.GameOvered,
            callback: OnGameOvered);
        eventDispatcher.RegisterListener(
            gameEvent: GameEvent.MainGameClosed,
            callback: OnMainGameClosed);
    }

    void Initialize() {
        adsCount = 0;
        RequestBanner(MyConstants.ADS_BANNER_ID);
    }

    void RequestBanner(string adUnitId) {
        // Create a smart banner at the bottom of the screen.
        bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);
        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();
        // Load the banner with the request.
        bannerView.LoadAd(request);
    }

    void RequestInterstitialAd(string adUnitId) {
        // Destroy the previous one before it is replaced.
        if (interstitial != null) {
            interstitial.Destroy();
        }
        // Initialize an InterstitialAd.
         interstitial = new InterstitialAd(adUnitId);
        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();
        // Load the interstitial with the request.
        interstitial.LoadAd(request);
    }

    void ShowInterstitialAd() {
        // If it is not ready yet, this only starts a reload, and that chance to show is skipped.
        if (interstitial.IsLoaded()) {
            interstitial.Show();
        }
        else {
            // Create an empty ad request.
            AdRequest request = new AdRequest.Builder().Build();
            // Load the interstitial with the request.
            interstitial.LoadAd(request);
        }
    }

    /// <summary>
    /// Count 1 preloads the interstitial and count 3 shows it, giving time to load in between.
    /// Example: game overs 1, 2, 3 load, wait, show; the count then resets and the cycle repeats.
    /// </summary>
    void OnGameOvered() {
        adsCount++;
        if (adsCount == 1) {
            RequestInterstitialAd(MyConstants.ADS_INTERSTITIAL_ID);
        }
        else if (adsCount == 3) {
            ShowInterstitialAd();
            // Reset
            adsCount = 0;
        }
        // Only possible when the branch above has already reset to 0, so it never changes the
        // count.
        if (adsCount == 3) {
            adsCount = 0;
        }
    }
    
    /// <summary>
    /// Ad views are native objects that must be destroyed before leaving the scene.
    /// </summary>
    void OnMainGameClosed() {
        if (bannerView != null) {
            bannerView.Destroy();
        }

        if (interstitial != null) {
            interstitial.Destroy();
        }
    }

    #endregion
}
