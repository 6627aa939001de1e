/*
 * Shows the time-limited starter kit offer and its countdown. The profile's startKit_triggerTime
 * marks when the offer began. ShowStarterKit reports the offer as visible for
 * StarterKit_TimeInHour hours after that, unless something was purchased. TryToTriggerStarterKit
 * restarts the window once StarterKit_Interval hours have passed. Update refreshes the hh:mm
 * countdown each frame and hides the item when the window ends, and ShopItem's no-ads entry calls
 * ShowStarterKit to stay hidden during the offer.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ShopItemStarterKit : ShopItem
{

    public Text txt_countdown;

    public override void Set(ShopItemData itemData_)
    {
        this.itemData = itemData_;
        txt_cost.text = "$" + itemData.cost;
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(OnClick);
        if (itemData.type == ShopItemType.StarterKit)
        {
            // Visibility follows ShowStarterKit. Other types leave the active state as it is.
            this.gameObject.SetActive(ShowStarterKit());
        }
    }
    /// <summary>
    /// Both spans are built from hour counts once, when the class is first used.
    /// </summary>
    static TimeSpan showSpan = new TimeSpan(ConstData.StarterKit_TimeInHour, 0, 0);
    static TimeSpan triggerInterval = new TimeSpan(ConstData.StarterKit_Interval, 0, 0);

    void Update()
    {
        var cd_span = DateTime.Now - OverallScript.self.profile.startKit_triggerTime;
        var remaining = showSpan - cd_span;
        // Example: 1 hour 20 minutes after the trigger, with a 24-hour window, this shows 22:40.
        txt_countdown.text = remaining.Hours.ToString("00") + ":" + remaining.Minutes.ToString("00");
        if (cd_span > showSpan)
        {
            this.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The base OnClick is private, so this is a separate method, and it is the one bound in Set
    /// above. It purchases only for the starter kit type.
    /// </summary>
    void OnClick()
    {
        if (itemData.type == ShopItemType.StarterKit)
        {
            OverallScript.self.iap.Purchase(itemData.shopId);
        }
    }

    public static bool ShowStarterKit()
    {
        bool show = false;
        if (OverallScript.self.profile.startKit_anyPurchased)
        {
            show = false;
        }
        else
        {
            var cd_span = DateTime.Now - OverallScript.self.profile.startKit_triggerTime;
            if (cd_span <= showSpan)
            {
                show = true;
            }
            else
            {
                show = false;
            }
        }
        return show;
    }

    /// <summary>
    /// Opens a new window only if nothing was bought and more than triggerInterval has passed since
    /// the last trigger. The trigger time is saved at once.
    /// </summary>
    public static bool TryToTriggerStarterKit()
    {
        if (OverallScript.self.profile.startKit_anyPurchased)
        {
            return false;
        }
        var cd_span = DateTime.Now - OverallScript.self.profile.startKit_triggerTime;
        if (cd_span <= triggerInterval)
        {
            return false;
        }
        OverallScript.self.profile.startKit_triggerTime = DateTime.Now;
        OverallScript.self.profile.SaveGame();
        return true;
    }
}
