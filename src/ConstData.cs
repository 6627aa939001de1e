/*
 * Holds game-wide tuning values and level-type rules as statics. Shop_Items lists the store
 * products, and ShopItemData builds their store ids. The reward formulas and the ginger, donut and
 * butterfly checks decide a level's features from its index in a pack (levelId) and its global
 * index. GetUrlLink picks a store link from OverallScript.self.isAmazon.
 */
using UnityEngine;

// 商品类型
public enum ShopItemType
{
    StarterKit = 0,
    WatchAds,
    Coins,
    NoAds,
}


public struct ShopItemData
{
    public string shopId;
    public string shopIdIOS;
    public int iconId;
    public string displayName;
    public float cost;
    public int value1;
    public ShopItemType type;
    public int recommendType; // 差异化类型 0, 1, 2, 
    public int more; // 多余部分,用来和更小的SKU做对比
    public ShopItemData(string shopId_, string shopIdIOS_,int ind_, string displayName_, float cost_, int value1_, ShopItemType type_, int reco_=0, int more_ =0)
    {
        // The id is prefixed with PkgNam, so "item01" becomes "com.word.wordbakery.item01".
        shopId = ConstData.PkgNam + "." + shopId_;

        // An empty iOS id reuses the already prefixed Android id; any other iOS id gets the same
        // prefix itself.
        if(shopIdIOS_ == string.Empty)
            shopIdIOS = shopId; 
        else
            shopIdIOS = ConstData.PkgNam + "." + shopIdIOS_;

        iconId = ind_;
        displayName = displayName_;
        cost = cost_;
        value1 = value1_;
        type = type_;
        recommendType = reco_;
        more = more_;
    }
}


public class ConstData : MonoBehaviour {

    public const string ADINCUBE_ANDROID_KEY = "YOUR_ADINCUBE_ANDROID_KEY";
    public const string ADINCUBE_IOS_KEY = "YOUR_ADINCUBE_IOS_KEY";

    public static int[] DailyBonus_Coins = { 25, 35, 45, 55, 65, 85, 100 };

    public static int Hint_Cost = 25;
    public static string PkgNam = "com.word.wordbakery";

    /// <summary>
    /// Static initializers run in textual order, so PkgNam must stay declared above this array or
    /// every id would start with just ".".
    /// </summary>
    public static ShopItemData[] Shop_Items = {

        // special
        new ShopItemData("item06",string.Empty                                           , 6 , "Starter Special"  , 4.99f , 1500, ShopItemType.StarterKit, 0),

        new ShopItemData("WATCH ADS",string.Empty                                        , 6 , "-"                , 0f    , 0, ShopItemType.WatchAds, 0),

        // 以下为ginger coin
        new ShopItemData("item01"                                                        , string.Empty, 0 , "100"         , 0.99f  , 100  , ShopItemType.Coins, 0),
        new ShopItemData("item02"                                                        , string.Empty, 1 , "250"         , 1.99f  , 250  , ShopItemType.Coins, 0, 24),
        new ShopItemData("item03"                                                        , string.Empty, 2 , "700"         , 4.99f  , 700  , ShopItemType.Coins, 2, 39),
        new ShopItemData("item05"                                                        , string.Empty, 4 , "3500"        , 19.99f  , 3500 , ShopItemType.Coins, 1, 73),
        // no ads
        new ShopItemData("item00"                                                        , "item0"   , 5 , "No Ads"        , 1.99f , 0    , ShopItemType.NoAds, 0),
        
    };

    public static int StarterKit_TimeInHour = 2; // 显示时间
    public static int StarterKit_Interval = 24;  // 跳回的单位时间长度

    // 第几关开始有Donut
    // 当开启关卡引导后，关卡1必然有Ginger，关卡2以降有Donut。
    // 以前在关卡2也有Ginge 有点难。
    static int firstDonutLevel = 2;
    // 进入蝴蝶关卡最少WordLen
    static int butterFlyMinWordLen = 7;

    // 至少显示几个按钮
    public static int SHOW_HELP_BUTTON_NUM = 3;

    // 首次完成gingerlevel的奖励
    public static int GingerManCoinPerBread = 1;
    // 发现HiddenWord的奖励
    public static int HiddenWordReward = 10;
    // 每日奖励额度
    public const int WatchAd_MAX = 5;
    // 每次看视频奖励
    public const int WatchAd_Reward = 5;

    /// <summary>
    /// Level 10 gives 3 + ceil(3.0) = 6 coins; level 11 gives 3 + ceil(3.3) = 7.
    /// </summary>
    public static int Get_Level_RewardCoin(int level)
    {
        return 3 + Mathf.CeilToInt(level * 0.3f);
    }

    public static int Get_Level_RewardXP(int level)
    {
        // Always five times the coin reward: level 10 gives 30.
        return Get_Level_RewardCoin(level) * 5;
    }

    // 不需要溢出检测。0-9，10。 10-19，20。 20-29，30。
    // 这样的话0-4，1。 5-9，5。 10-14，10。 15-19，10。正好
    public static int GetDonutWordCount(int totalAnswerCount, int globalLevelId)
    {
        // globalLevelId is not used; 12 answers give ceil(1.2) = 2 donut words.
        return Mathf.CeilToInt(totalAnswerCount * 0.1f);
    }

    public static bool GetIsGingerLevel(int levelId)
    {
        // gingerlevel的全局id： jsonpack.level.word
        // levelId，包含ginger的单词为 4 9 14 19 24,
        // level,一次类推从0开始，以gintger为结尾 +1，每五个后面一堆gingerman。%5==0
        return (levelId + 1) % 5 == 0;
    }
    public static bool GetIsDonutLevel(int levelId, int globalLevelId)
    {
        // Exactly the levels that are not ginger levels, once the global index reaches
        // firstDonutLevel; ginger and donut levels never overlap.
        return (levelId + 1) % 5 != 0 && globalLevelId >= firstDonutLevel;
    }
    public static bool GetIsButterflyLevel(SD_Level sd_level, int levelId)
    {
        // 必须是ButterFly的依赖于GingerLevel的
        bool butterFly = GetIsGingerLevel(levelId);
        // 总关卡内单词少于7个的也属于预备关卡
        if (butterFly == true)
            return false;

        // 至少多少个单词以上的关卡可以开启ButterFly
        if (sd_level.answers.Count < butterFlyMinWordLen)
            return false;

        return true;
    }

    const string URL_ANDROID_LINK = "https://link.example/android";
    const string URL_AMAZON_LINK = "https://www.amazon.com/gp/mas/dl/android?p=com.word.wordbakeryamz";
    const string URL_IOS_LINK = "https://link.example/ios";

    // rate现在冲突了
    public static string GetUrlLink()
    {
        // Anything other than Amazon gets the Android link.
        if (OverallScript.self.isAmazon)
        {
            return URL_AMAZON_LINK;
        }
        return URL_ANDROID_LINK;
    }
}
