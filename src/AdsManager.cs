/*
 * Wraps Heyzap ad calls behind one shared cooldown counter and the profile's no-ads flag. Init
 * starts the SDK and requests a rewarded ad up front. Update lowers time_lastShowingAdsA by one
 * per call, so the cooldown is counted in Update calls, not seconds. Interstitials are skipped
 * while the counter is above zero. Every shown interstitial or rewarded ad refills the counter to
 * ad_pauseTimeA. Banners check only the no-ads flag.
 */
using UnityEngine;

public class AdsManager
{
    /// <summary>
    /// Remaining cooldown in Update calls; zero means an interstitial may be shown.
    /// </summary>
    public int time_lastShowingAdsA;

    // service account
    public const string HZ_Android = "YOUR_HEYZAP_PUBLISHER_ID";
    /// <summary>
    /// Value the cooldown is refilled to after an ad; ShowPic prints it divided by 60, so 3600
    /// reads as 60.
    /// </summary>
    public int ad_pauseTimeA = 3600;
    
    public void Init()
    {
        Heyzap.HeyzapAds.Start(HZ_Android, Heyzap.HeyzapAds.FLAG_NO_OPTIONS);
        if (OverallScript.self.debug.ShowHeyzapTest)
        {
            Heyzap.HeyzapAds.ShowMediationTestSuite();
        }

        // ShowReward shows a rewarded ad only when IsAvailable reports one, so it is requested
        // here at start.
        Heyzap.HZIncentivizedAd.Fetch();
    }

    // Update is called once per frame
    public void Update()
    {
        if (time_lastShowingAdsA > 0)
            time_lastShowingAdsA--;
    }

    public void ShowBanner()
    {
        if (OverallScript.self.profile.has_noAds)
            return;
        Heyzap.HZBannerAd.ShowWithOptions(new Heyzap.HZBannerShowOptions { Position = "bottom" });
    }

    public void HideBanner()
    {
        Heyzap.HZBannerAd.Hide();
    }

    // 返回app是有点击弹出
    public void ShowAppBackPic()
    {
        // 已经购买了noAds
        if (OverallScript.self.profile.has_noAds)
            return;

        // 在冷却中的话就别想了
        if (time_lastShowingAdsA > 0) 
            return;

        Heyzap.HZInterstitialAd.Show();
        // The check above leaves the counter at zero here, so this always resets it to the full
        // pause.
        if (time_lastShowingAdsA < ad_pauseTimeA)
            time_lastShowingAdsA = ad_pauseTimeA;
    }


    public void ShowPic(string addString = "")
    {
        if (OverallScript.self.profile.has_noAds)
            return;

        if(time_lastShowingAdsA > 0)
        {
            // Integer division: 3599 remaining prints as 59.
            TryToShowInfo(addString + "\nPic in CD: " + time_lastShowingAdsA / 60);
            return;
        }
        TryToShowInfo(addString + "\nShow Pic Ad");
        Heyzap.HZInterstitialAd.Show();
        if (time_lastShowingAdsA < ad_pauseTimeA)
            time_lastShowingAdsA = ad_pauseTimeA;
    }
    public void TryToShowInfo(string content)
    {
        Debug.Log(content);
        // The message is always logged; it is shown on screen only while debug is active.
        if (OverallScript.self.debug.Debug_Active)
        {
            OverallScript.self.uis.ShowInfo(content);
        }
    }

    /// <summary>
    /// Ignores both the cooldown and the no-ads flag, but still restarts the cooldown so no
    /// interstitial follows straight after the reward.
    /// </summary>
    public bool ShowReward()
    {
        if (!Heyzap.HZIncentivizedAd.IsAvailable())
            return false;
        Heyzap.HZIncentivizedAd.Show();
        if (time_lastShowingAdsA < ad_pauseTimeA)
            time_lastShowingAdsA = ad_pauseTimeA;
        return true;
    }
}
