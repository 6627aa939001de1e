/*
 * Grants the ad reward once per Show: collect adds the coins, records the view, flies coins, hides
 * after 0.5 s and refreshes the shop; Back also collects.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupRewardAdDone : PopupBase {

	public Transform flyMoneySource;

	bool available = false;

	public override void Show(bool useAni = true) {
		base.Show(useAni);
		available = true;
	}

	public void OnBtn_collect() {

		if (!available) {
			return;
		}
		// Cleared first so repeated taps during the hide delay pay only once.
		available = false;

        OverallScript.self.AddCoin(ConstData.WatchAd_Reward, false);
        AnalyticManager.self.RecordWatchAds();
        OverallScript.self.DoCoinFX(flyMoneySource.position, ConstData.WatchAd_Reward);
        Hide(0.5f);

        (OverallScript.self.uis.popups[(int)UIPopup.SHOP] as PopupShop).RefreshState();
    }

    public override void OnBackBtn()
    {
        OnBtn_collect();
    }
}
