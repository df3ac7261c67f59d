// Stand-in for the Google Mobile Ads plug-in (GoogleMobileAds.Api): only the members AdManager calls,
// no network. A load fills, on a later frame, unless a test sets Ad.FailLoads; Show and Destroy print.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public Builder AddTestDevice(string deviceId) => this;

            public AdRequest Build() => new AdRequest();
        }
    }

    public enum AdSize { SmartBanner }

    public enum AdPosition { Top }

    public class RewardBasedVideoAd { }

    public abstract class Ad
    {
        /// <summary>Set by a test alone: a load asked for while it is true fails.</summary>
        public static bool FailLoads;

        protected readonly string adUnitId;
        protected bool loaded;

        public event EventHandler OnAdLoaded;
        public event EventHandler OnAdFailedToLoad;

        protected Ad(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            bool fails = FailLoads;
            Engine.Later(0, () =>
            {
                this.loaded = !fails;
                (fails ? this.OnAdFailedToLoad : this.OnAdLoaded)?.Invoke(this, EventArgs.Empty);
            });
        }

        public void Destroy()
        {
            Console.WriteLine(this.GetType().Name + " " + this.adUnitId + " destroyed");
        }
    }

    public class BannerView : Ad
    {
        private readonly AdPosition position;

        public BannerView(string adUnitId, AdSize size, AdPosition position) : base(adUnitId)
        {
            this.position = position;
        }

        public void Show()
        {
            Console.WriteLine("BannerView " + this.adUnitId + " shown at " + this.position);
        }
    }

    public class InterstitialAd : Ad
    {
        public event EventHandler OnAdClosed;

        public InterstitialAd(string adUnitId) : base(adUnitId) { }

        public bool IsLoaded() => this.loaded;

        /// <summary>The player closes the ad on the next frame.</summary>
        public void Show()
        {
            this.loaded = false;
            Console.WriteLine("InterstitialAd " + this.adUnitId + " shown");
            Engine.Later(0, () => this.OnAdClosed?.Invoke(this, EventArgs.Empty));
        }
    }
}
