// Stand-in for the Heyzap ad SDK: HeyzapAds, HZIncentivizedAd, HZInterstitialAd, HZBannerAd, HZBannerShowOptions.
using UnityEngine;

namespace Heyzap
{
    public static class HeyzapAds
    {
        public static void Start(string publisherId, int options) { Engine.Log("Heyzap: Start " + publisherId); }
        public static void ShowMediationTestSuite() { Engine.Log("Heyzap: ShowMediationTestSuite"); }
    }

    // Show of a fetched ad is watched whole: the listener hears "incentivized_result_complete" and the ad is used up.
    // Show with none fetched: the listener hears "failed".
    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string state, string tag);
        static AdDisplayListener _listener;
        public static bool fetched;

        public static void SetDisplayListener(AdDisplayListener listener) { _listener = listener; }
        /// <summary>
        /// The fetch succeeds at once with no network request; the real SDK's fetch finishes later
        /// and can fail.
        /// </summary>
        public static void Fetch() { fetched = true; Engine.Log("Heyzap: incentivized ad fetched"); }

        /// <summary>
        /// The listener is called inside Show itself with one state; the real SDK reports later and
        /// also sends other states such as show and hide.
        /// </summary>
        public static void Show()
        {
            bool had = fetched;
            fetched = false;
            Engine.Log(had ? "Heyzap: incentivized ad shown, watched whole" : "Heyzap: no incentivized ad to show");
            if (_listener == null) return;
            _listener(had ? "incentivized_result_complete" : "failed", "default");
        }
    }

    public static class HZInterstitialAd
    {
        public static bool fetched;
        public static void Fetch() { fetched = true; Engine.Log("Heyzap: interstitial ad fetched"); }
        public static bool IsAvailable() { return fetched; }

        public static void Show()
        {
            Engine.Log(fetched ? "Heyzap: interstitial ad shown" : "Heyzap: no interstitial ad to show");
            fetched = false;
        }
    }

    public static class HZBannerAd
    {
        public static bool shown;

        public static void ShowWithOptions(HZBannerShowOptions options)
        {
            shown = true;
            Engine.Log("Heyzap: banner shown (" + (options == null ? "default" : options.SelectedAdMobSize.ToString()) + ")");
        }

        public static void Hide() { shown = false; Engine.Log("Heyzap: banner hidden"); }
    }

    public class HZBannerShowOptions
    {
        public enum AdMobSize { Banner, SmartBanner, LargeBanner, MediumRectangle }
        public AdMobSize SelectedAdMobSize = AdMobSize.Banner;
    }
}
