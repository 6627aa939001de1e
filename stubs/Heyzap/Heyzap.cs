// Stand-in for the Heyzap ads SDK, an ad service: prints "ad: …" when what an ad shows changes.
// An incentivized ad is available once fetched and stays so; a test may set hasAd false.
using UnityEngine;

namespace Heyzap
{
    public static class HeyzapAds
    {
        public const int FLAG_NO_OPTIONS = 0;
        public static void Start(string publisherId, int options) => Debug.output("ad: started");
        public static void ShowMediationTestSuite() => Debug.output("ad: mediation test suite shown");
    }

    public class HZBannerShowOptions
    {
        public string Position;
    }

    public static class HZBannerAd
    {
        public static bool showing;
        public static void ShowWithOptions(HZBannerShowOptions options)
        {
            if (showing) return;
            showing = true;
            Debug.output("ad: banner shown at " + options.Position);
        }
        public static void Hide()
        {
            if (!showing) return;
            showing = false;
            Debug.output("ad: banner hidden");
        }
    }

    public static class HZInterstitialAd
    {
        public static void Show() => Debug.output("ad: interstitial shown");
    }

    public static class HZIncentivizedAd
    {
        static bool fetched;
        /// <summary>Whether the stand-in has an ad to show once fetched.</summary>
        public static bool hasAd = true;
        public static void Fetch() { fetched = true; }
        public static bool IsAvailable() => fetched && hasAd;
        public static void Show() => Debug.output("ad: rewarded video shown");
    }
}
