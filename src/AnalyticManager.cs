/*
 * Sends gameplay and purchase events to GameAnalytics and keeps the state of the current level in
 * fields. SetLevelStart stores the pack, level and global id, zeroes the hint and coin counters
 * and notes the start time. The counters are public fields, and SetLevelComplete reports whatever
 * they hold when it runs. It sends a progression event, the coin reward, the hint count and the
 * play time. It adds an error event when profile coins are below 0 or above 100000. Each of the
 * other methods sends one event directly.
 */
using UnityEngine;

public class AnalyticManager : MonoBehaviour {

    public static AnalyticManager self;

    public int level_hint_count;
    public int level_coin_get;

    public System.DateTime levelStart;
    public string packName;
    public string levelName;
    public int level_globalF1;

    private void Awake()
    {
        // The last instance to run Awake becomes self; reading self before any Awake gives null.
        self = this;
   }

    public void SetLevelStart(string packName_, string levelName_, int globalF1)
    {
        packName = packName_;
        levelName = levelName_;
        level_globalF1 = globalF1;

        level_hint_count = 0;
        level_coin_get = 0;
        // Local clock time; SetLevelComplete measures elapsed time from this value.
        levelStart = System.DateTime.Now;
    }

    public void SetLevelComplete()
    {
        System.TimeSpan ts = System.DateTime.Now- levelStart;
        // The cast truncates the seconds, so 95.8 s is sent as 95.
        int seconds = (int)(ts.TotalSeconds);
        RecordLevelProgress(level_globalF1);

        RecordLevelRewardSum(packName, levelName, level_coin_get);
        RecordHintUseTimes(levelName, level_hint_count);
        RecordLevelTime(levelName, seconds);

        if (OverallScript.self.profile.coins < 0)
            RecordError_CoinNegative();

        if (OverallScript.self.profile.coins > 100000)
            RecordError_CoinOverflow();
    }

    // 购买商品，钱，商品本身。1,499,商店/大转盘。amount_,itemId,cartType
    public void RecordShop(float dollar, string itemId)
    {
        // The price is converted to cents as the business event expects, rounded so that 4.99
        // gives 499.
        GameAnalyticsSDK.GameAnalytics.NewBusinessEvent("USD", Mathf.RoundToInt(dollar*100), "coinPack", itemId, "shop");
    }

    // starter kit
    public void RecordShop_StarterKit()
    {
        // The fixed 499 cents matches the 4.99 cost of the StarterKit entry in
        // ConstData.Shop_Items.
        GameAnalyticsSDK.GameAnalytics.NewBusinessEvent("USD", 499, "starterKit", "starter", "starterPanel");
    }

    // 购买代币引起的金币变化，时间，代币数量
    public void RecordCoinBought(int coins, string itemId)
    {
        GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "coin", coins, "purchase", itemId);
    }

    // 为每天的奖励记录相应的金币
    public void RecordLoginReward(int coinSum)
    {
        GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "coin", coinSum, "dailyBonus", "login");
    }

    // 为关卡1星级奖励记录相应的金币，今日的奖励总和，获取的金币总和
    public void RecordLevelRewardSum(string packName, string levelName, int coinSum)
    {
        // Pack and level names are folded into the event ids, so pack "A" and level "3" give
        // "levelRewardA" and "level3".
        GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "coin", coinSum, "levelReward" + packName, "level" + levelName);
    }

    // 为观看视频记录相应的金币
    public void RecordWatchAds()
    {
        // The amount is the constant ConstData.WatchAd_Reward, not a value passed in.
        GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "coin", ConstData.WatchAd_Reward, "rewardVideo", "video");
    }

    // 为每次Hidden Word的奖励记录相应的金币
    public void RecordHiddenWordsEvent()
    {
        GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "coin", ConstData.HiddenWordReward, "hiddenWords", "hidden");
    }

    // 为每次Hint记录相应的金币消耗
    public void RecordHintEvent()
    {
        // Recorded as a Sink because a hint spends coins, unlike the Source events above.
        GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, "coin", ConstData.Hint_Cost, "buyHint", "hint");
    }

    // 关卡进度，当前进度的字符串表示 "global_level_id"
    public void RecordLevelProgress(int global_level_id)
    {
        // Adding string.Empty turns the number into text, so 12 is sent as "12".
        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, global_level_id+string.Empty);
    }

    // 错误上报，金币溢出
    public void RecordError_CoinOverflow()
    {
        GameAnalyticsSDK.GameAnalytics.NewErrorEvent(GameAnalyticsSDK.GAErrorSeverity.Warning, "overflow");
    }

    public void RecordError_CoinNegative()
    {
        GameAnalyticsSDK.GameAnalytics.NewErrorEvent(GameAnalyticsSDK.GAErrorSeverity.Error, "minus");
    }

    // 记录关卡时间统计
    public void RecordLevelTime(string levelName, float seconds)
    {
        // SetLevelComplete passes an int here, which widens to float.
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("levelTime:" + levelName + string.Empty, seconds);
    }

    // 记录关卡Hint使用数统计
    public void RecordHintUseTimes(string levelName, int hint)
    {
        // Levels with no hints send nothing, so a missing event means zero hints.
        if (hint <= 0)
            return;
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("levelHint:" + levelName + string.Empty, hint);
    }

}
