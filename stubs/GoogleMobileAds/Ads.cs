// Stand-in for the Google Mobile Ads plug-in (not the plug-in): no network; a load ends half a
// second later with OnAdLoaded, and what would be shown is printed. A rewarded video rewards,
// unless SkipVideos is set: then it closes without its reward.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public enum AdSize { SmartBanner }

    public enum AdPosition { Bottom }

    public class AdFailedToLoadEventArgs : EventArgs
    {
    }

    public class Reward : EventArgs
    {
    }

    public class BannerView
    {
        private bool _shown;
        public event EventHandler<EventArgs> OnAdLoaded;
        /// <summary>
        /// This stub never raises OnAdFailedToLoad or OnAdLeavingApplication, unlike the plug-in,
        /// which raises them when a load fails or a click leaves the app.
        /// </summary>
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        /// <summary>
        /// The ad unit, size and position are ignored here, whereas the plug-in uses them to pick
        /// and place the ad.
        /// </summary>
        public BannerView(string adUnitId, AdSize size, AdPosition position) { }

        public void LoadAd(AdRequest request) => Engine.After(0.5f, () => OnAdLoaded?.Invoke(this, EventArgs.Empty));

        public void Show()
        {
            if (!_shown) Engine.Print("ad: banner shown");
            _shown = true;
        }

        public void Hide()
        {
            if (_shown) Engine.Print("ad: banner hidden");
            _shown = false;
        }
    }

    public class InterstitialAd
    {
        private bool _loaded;
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request) => Engine.After(0.5f, () => { _loaded = true; OnAdLoaded?.Invoke(this, EventArgs.Empty); });

        public bool IsLoaded() => _loaded;

        public void Show()
        {
            _loaded = false;
            Engine.Print("ad: interstitial shown");
            Engine.After(0.5f, () => OnAdClosed?.Invoke(this, EventArgs.Empty));
        }
    }

    public class RewardBasedVideoAd
    {
        internal static RewardBasedVideoAd instance;
        public static bool SkipVideos;
        private bool _loaded;
        public static RewardBasedVideoAd Instance => instance ?? (instance = new RewardBasedVideoAd());
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request, string adUnitId) => Engine.After(0.5f, () => { _loaded = true; OnAdLoaded?.Invoke(this, EventArgs.Empty); });

        public bool IsLoaded() => _loaded;

        public void Show()
        {
            _loaded = false;
            Engine.Print("ad: rewarded video shown");
            Engine.After(0.5f, () =>
            {
                if (!SkipVideos) OnAdRewarded?.Invoke(this, new Reward());
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }
    }
}
