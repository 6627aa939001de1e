/*
 * Debug toggles set in the Inspector and read by other code through OverallScript.self.debug, such
 * as AdsManager reading ShowHeyzapTest and Debug_Active. Init clears every option when
 * Debug_Active is off, so options left ticked have no effect. This holds only if Init runs before
 * the flags are read.
 */
using UnityEngine;

public class DebugSetting : MonoBehaviour {

    [Tooltip("DEBUG总开关")]
    public bool Debug_Active;// DEBUG总开关

    [Space]
    [Tooltip("强制使用新存档")]
    public bool forceNewProfile; // 强制使用新存档
    [Space]
    [Tooltip("Hint不花金币")]
    public bool hintFree;// Hint不花金币
    [Space]
    [Tooltip("每日奖励不判断日期")]
    public bool dailyBonus_ignoreDayInterval; // 每日奖励不判断日期
    [Space]
    [Tooltip("可以直接开启任意关卡")]
    public bool canStartAnyLevel; // 可以直接开启任意关卡
    [Space]
    [Tooltip("使用word_test.json")]
    public bool useTestJson; // 使用word_test.json
    [Space]
    [Tooltip("所有的非正确单词被视为Hidden Word")]
    public bool allIsHinddenWord; // 所有的非正确单词被视为Hidden Word
    [Space]
    [Tooltip("游戏开始时，随机完成几个HiddenWord")]
    public bool completeSomeHiddenWord; // 游戏开始时，随机完成几个HiddenWord
    [Space]
    [Tooltip("游戏开始时，展示Heyzap面板")]
    public bool ShowHeyzapTest; // 游戏开始时，展示Heyzap面板
    [Space]
    [Tooltip("游戏开始时，直接获得noAds")]
    public bool hasNoAds; // 游戏开始时，直接获得noAds
    [Space]
    [Tooltip("如果奖励视频不能播放，就视为播放完成")]
    public bool skipIfRewardVideoNotReady; // 如果奖励视频不能播放，就视为播放完成
    [Space]
    [Tooltip("总是开启蝴蝶关卡")]
    public bool AlwaysButterfly;// 总是开启蝴蝶关卡

    public void Init()
    {
        // Debug_Active itself is never changed here and keeps gating on-screen debug messages
        // directly.
        if (!Debug_Active)
        {
            forceNewProfile = false;
            hintFree = false;
            dailyBonus_ignoreDayInterval = false;
            canStartAnyLevel = false;
            useTestJson = false;
            allIsHinddenWord = false;
            completeSomeHiddenWord = false; 
            ShowHeyzapTest = false;
            hasNoAds = false;
            skipIfRewardVideoNotReady = false;
            AlwaysButterfly = false;
        }
    }
}
