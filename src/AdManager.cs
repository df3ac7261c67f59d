/*
 * Loads a top banner ad and an interstitial ad as soon as the component wakes, and makes itself
 * reachable through the static Instance. Both ad types follow one cycle: a Request method creates
 * a new ad object, loads it and subscribes handlers. When the ad fails to load, or when the
 * interstitial is closed, a handler destroys that object and calls the Request method again. The
 * banner shows itself once loaded, while the interstitial waits for ShowInterstitial.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using GoogleMobileAds.Api;

public class AdManager : MonoBehaviour
{
    public static AdManager Instance { set; get; }

    private BannerView bannerView;
    private InterstitialAd interstitialAd;
    private RewardBasedVideoAd rewardBasedVideoAd;

    private void Awake()
    {
        // Instance points at whichever AdManager woke last, and other scripts reach
        // ShowInterstitial through it.
        Instance = this;
        RequestInterstitial();
        RequestBanner();
    }
    #region Banner

    public void RequestBanner()
    {
        this.bannerView = new BannerView("YOUR_BANNER_AD_UNIT_ID", AdSize.SmartBanner, AdPosition.Top);

        AdRequest request = new AdRequest.Builder().AddTestDevice("SIMULATOR").AddTestDevice("YOUR_TEST_DEVICE_ID").Build();

        //Cargando el request
        this.bannerView.LoadAd(request);

        //Called when an ad request failed to load.
        this.bannerView.OnAdFailedToLoad += HandleOnFailedToLoad;

        //Called when an ad is loaded
        this.bannerView.OnAdLoaded += this.HandleOnAdLoaded;

    }

    public void HandleOnAdLoaded(object sender, System.EventArgs args)
    {
        this.bannerView.Show();
    }

    /// <summary>
    /// The failed view is destroyed before RequestBanner replaces bannerView with a new one that
    /// gets its own handlers.
    /// </summary>
    public void HandleOnFailedToLoad(object sender, System.EventArgs args)
    {  
        this.bannerView.Destroy();
        RequestBanner();
    }

    #endregion

    #region Interstisial

    public void RequestInterstitial()
    {
        this.interstitialAd = new InterstitialAd("YOUR_INTERSTITIAL_AD_UNIT_ID");

        AdRequest request = new AdRequest.Builder().AddTestDevice("SIMULATOR").AddTestDevice("YOUR_TEST_DEVICE_ID").Build();

        this.interstitialAd.LoadAd(request);

        this.interstitialAd.OnAdFailedToLoad += this.HandleOnFailedToLoadAd;

        this.interstitialAd.OnAdClosed += this.HandleOnClosedAd;
    }

    public void HandleOnFailedToLoadAd(object sender, System.EventArgs args)
    {
        this.interstitialAd.Destroy();
        RequestInterstitial();
    }

    /// <summary>
    /// Closing destroys the shown ad and requests a new one, so a later ShowInterstitial call has a
    /// fresh ad to show.
    /// </summary>
    public void HandleOnClosedAd(object sender, System.EventArgs args)
    {
        interstitialAd.Destroy();
        RequestInterstitial();
    }

    /// <summary>
    /// Does nothing while no ad has loaded, so callers need no check of their own.
    /// </summary>
    public void ShowInterstitial()
    {
        if (this.interstitialAd.IsLoaded())
        {
            this.interstitialAd.Show();
        }
    }


    #endregion

    /// <summary>
    /// Releases both current ad objects when the component is destroyed.
    /// </summary>
    void OnDestroy()
    {
        bannerView.Destroy();
        interstitialAd.Destroy();
    }
}
