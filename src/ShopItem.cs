/*
 * Renders one shop entry and handles its button. Set fills the texts, rebinds the click listener,
 * and then branches on the item type. The no-ads item hides itself while the starter kit offer
 * shows or once ads are removed. The watch-ad item resets the daily view counter on a new day and
 * shows how many views remain. Other items may get a recommendation badge. OnClick plays a
 * rewarded video for watch-ad items, counting the view only if it plays or a debug flag allows it;
 * any other type goes to the purchase call.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ShopItem : MonoBehaviour
{
    protected ShopItemData itemData;
    public Text txt_money;
    public Text txt_cost;
    public Text txt_more;
    public Button btn;
    public MulSp msp_badge;
    public MulSp msp_icon;

    public virtual void Set(ShopItemData itemData_)
    {
        this.itemData = itemData_;
        txt_money.text = itemData.displayName;
        txt_cost.text = "$" + itemData.cost;
        if (itemData.more > 0)
            txt_more.text = itemData.more + "% more";
        else
            txt_more.text = string.Empty;
        // Listeners are cleared first, so calling Set again on the same item doesn't bind OnClick
        // twice.
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(OnClick);
        msp_badge.gameObject.SetActive(false);
        msp_icon.setSprite(itemData_.iconId);
        msp_icon.GetComponent<Image>().SetNativeSize();
        // The coin sprite starts hidden and is shown again only in the watch-ad branch.
        coin_sp.SetActive(false);


        if (itemData.type == ShopItemType.NoAds)
        {
            // The item is activated first because an earlier Set may have hidden it. The starter
            // kit check runs before the no-ads flag.
            this.gameObject.SetActive(true);
            if (ShopItemStarterKit.ShowStarterKit())
            {
                this.gameObject.SetActive(false);
                return;
            }
            if (OverallScript.self.profile.has_noAds)
            {
                this.gameObject.SetActive(false);
                return;
            }
            txt_more.text = string.Empty;
            btn.interactable = true;           
            btn.gameObject.SetActive(true);
        }
        else if (itemData.type == ShopItemType.WatchAds)
        {
            //advertisement
            coin_sp.SetActive(true);
            isVideoAdForCoin = true;
            var day = Profile.GetDay(DateTime.Now);
            // On a new day the view count restarts. Example: a WatchAd_MAX of 5 with 2 views
            // watched shows 3 times available.
            if (OverallScript.self.profile.watchAd_lastDay < day)
            {
                OverallScript.self.profile.watchAd_lastDay = day;
                OverallScript.self.profile.watchAd_count = 0;
            }
            var c = ConstData.WatchAd_MAX - OverallScript.self.profile.watchAd_count;
            txt_more.text = string.Format("{0} times available", c);
            txt_money.text = "+" + ConstData.WatchAd_Reward;
            txt_cost.text = "FREE";
        }
        else
        {
            // recommendType 1 and 2 select badge sprites 0 and 1; any other value leaves the badge
            // hidden.
            if (itemData.recommendType == 1)
            {
                msp_badge.gameObject.SetActive(true);
                msp_badge.setSprite(0);
            }
            else if (itemData.recommendType == 2)
            {
                msp_badge.gameObject.SetActive(true);
                msp_badge.setSprite(1);
            }
        }

    }
    bool isVideoAdForCoin;
    public GameObject coin_sp;
    void OnClick()
    {
        if (itemData.type == ShopItemType.WatchAds)
        {
            // Uses the view count as Set last left it. With nothing remaining, no video is shown.
            var c = ConstData.WatchAd_MAX - OverallScript.self.profile.watchAd_count;
            if (c <= 0)
            {
                OverallScript.self.uis.ShowInfo("Come back tomorrow!");
                return;
            }
            var succ = OverallScript.self.ads.ShowReward();
            // Only the view is counted here; the reward is left to the RewardAdDone popup.
            if (succ || OverallScript.self.debug.skipIfRewardVideoNotReady)
            {
                OverallScript.self.profile.watchAd_count++;
                OverallScript.self.uis.ShowPopup(UIPopup.RewardAdDone);
            }
            else
            {
                OverallScript.self.uis.ShowInfo("Reward video not ready.");
            }
        }
        else
        {
            OverallScript.self.iap.Purchase(itemData.shopId);
        }
    }



}
