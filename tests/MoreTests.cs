using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>Login bonus, shop and store, settings, hidden-word popup and book, back key and the rest.</summary>
public class MoreTests
{
    /// <summary>
    /// The day number counts whole days since DateTime.MinValue (see SmallHelpers), so Today - 1 is
    /// yesterday.
    /// </summary>
    static int Today => Profile.GetDay(DateTime.Now);

    [Fact]
    public void LoginBonusPaysOncePerDayThroughTheWeek()
    {
        var r = new Run();
        r.Do("wait 2", "click OnCloseIntro", "wait 1");
        Assert.Contains("analytics: resource Source coin 25 dailyBonus login", r.Do("key Escape", "wait 1"));
        // A new profile starts with 200 coins, and the first login bonus adds 25.
        Assert.Equal(225, r.profile.coins);
        Assert.Equal(Today, r.profile.dailyBonus_lastDay);
        r.Do("key Escape", "wait 1", "click OnBtn_QuitGame", "wait 1", "click OnBtn_DailyBonus", "wait 1");
        Assert.Contains("text_btn: OK", r.Screen());
        // A second claim on the same day shows OK and pays nothing.
        r.Do("click OnBtn_Get", "wait 1");
        Assert.Equal(225, r.profile.coins);

        // With yesterday as the last bonus day, the day after the first claim pays 35, the seventh
        // day pays 100, and after seven claims the week starts again at 25.
        foreach (var (got, pay) in new[] { (1, 35), (6, 100), (7, 25) })
        {
            r = new Run(Saves.File("{\"show_intro\":0,\"dailyBonus_lastDay\":" + (Today - 1) + ",\"dailyBonus_gotCount\":" + got + "}"));
            r.Do("wait 2", "click OnBtn_Get", "wait 1");
            Assert.Equal(200 + pay, r.profile.coins);
        }
    }

    [Fact]
    public void ShopListsItsRowsAndTheStarterKitOnlyWhileOffered()
    {
        var r = Saves.OnMain(0, 0, 1);
        r.Do("click OnBtn_Shop", "wait 1");
        var s = r.Screen();
        foreach (var t in new[] { "txt_money: 100", "txt_cost: $0.99", "txt_money: 250", "txt_more: 24% more", "txt_money: 700",
            "txt_more: 39% more", "(msp_badge sprite1)", "txt_money: 3500", "txt_cost: $19.99", "txt_more: 73% more",
            "(msp_badge sprite0)", "txt_money: No Ads", "txt_money: +5", "txt_cost: FREE", "txt_more: 5 times available" })
            Assert.Contains(t, s);
        Assert.DoesNotContain("tp_item_starter", s);

        // While the starter kit is on offer, the shop shows its countdown and drops the No Ads
        // row.
        r = Saves.OnMain(0, 0, 1, ("startKit_triggerTime", DateTime.Now.AddMinutes(-34.5).ToString("o")));
        r.Do("click OnBtn_Shop", "wait 1");
        s = r.Screen();
        Assert.Contains("txt_countdown: 01:25", s);
        Assert.DoesNotContain("No Ads", s);

        r = Saves.OnMain(0, 0, 1, ("has_noAds", 1));
        r.Do("click OnBtn_Shop", "wait 1");
        Assert.DoesNotContain("No Ads", r.Screen());
    }

    [Fact]
    public void BuyingAnswersWhatTheStoreSays()
    {
        var r = new Run();
        // On a fresh run the purchase finds the store not ready and shows the connecting message.
        r.overall.iap.Purchase(ConstData.Shop_Items[2].shopId);
        r.Do("wait 1");
        Assert.Contains("CONNECTING TO STORE, TRY AGAIN LATER", r.Screen());

        r = Saves.OnMain(0, 0, 1);
        r.Do("click OnBtn_Shop", "wait 1", "click btn 2", "wait 1");
        Assert.Contains("txt: PURCHASE FAILED: / PaymentDeclined", r.Screen());
        Assert.Equal(500, r.profile.coins);

        // Once the store pays, row 2 adds 100 coins (500 to 600), and row 6 sets no ads, after
        // which neither a banner nor an interstitial appears on pause and resume.
        StandInStore.paysForTests = true;
        r.Do("click Hide", "wait 1", "click btn 2", "wait 1");
        Assert.Contains("PURCHASE SUCCESSFUL:", r.Screen());
        Assert.Equal(600, r.profile.coins);
        r.Do("click Hide", "wait 1", "click btn 6", "wait 1");
        Assert.True(r.profile.has_noAds);
        Assert.DoesNotContain("ad: banner shown", r.Do("click Hide", "wait 1", "click Hide", "wait 1", "click OnBtn_ToLevelGroup", "wait 1"));
        Assert.DoesNotContain("interstitial", r.Do("pause", "resume"));

        r = Saves.OnMain(0, 0, 1, ("startKit_triggerTime", DateTime.Now.ToString("o")));
        StandInStore.paysForTests = true;
        r.Do("click OnBtn_Shop", "wait 1", "click btn 1", "wait 1");
        // The starter kit adds 1500 coins and no ads; buying Shop_Items[0] again afterwards adds
        // nothing.
        Assert.Equal(2000, r.profile.coins);
        Assert.True(r.profile.has_noAds && r.profile.startKitPurchased);
        r.overall.iap.Purchase(ConstData.Shop_Items[0].shopId);
        r.Do("wait 1");
        Assert.Equal(2000, r.profile.coins);
    }

    [Fact]
    public void WatchingAnAdPaysFiveTimesADay()
    {
        var r = Saves.OnMain(0, 0, 1);
        // With no starter kit on offer, the first shop row is the rewarded ad: it pays 5 coins and
        // leaves 4 of the 5 daily views.
        r.Do("click OnBtn_Shop", "wait 1", "click btn 1", "wait 1");
        Assert.Contains("popupRewardAdDone", r.Screen());
        r.Do("key Escape", "wait 1");
        Assert.Equal(505, r.profile.coins);
        Assert.Contains("txt_more: 4 times available", r.Screen());

        r = Saves.OnMain(0, 0, 1, ("watchAd_lastDay", Today), ("watchAd_count", 5));
        r.Do("click OnBtn_Shop", "wait 1", "click btn 1", "wait 1");
        Assert.Contains("Come back tomorrow!", r.Screen());

        // A count saved on an earlier day resets, so all 5 views are available again.
        r = Saves.OnMain(0, 0, 1, ("watchAd_lastDay", Today - 1), ("watchAd_count", 5));
        r.Do("click OnBtn_Shop", "wait 1");
        Assert.Contains("txt_more: 5 times available", r.Screen());
    }

    [Fact]
    public void StarterKitPopupAsksTheStore()
    {
        var r = Saves.At(0, 0, 1, ("coins", 0));
        // With no coins, Hint opens the starter-kit popup, whose purchase the default store
        // declines.
        r.Do("click Hint", "wait 1", "click OnBtnPurchase", "wait 1");
        Assert.Contains("PURCHASE FAILED: / PaymentDeclined", r.Screen());
    }

    [Fact]
    public void SettingsSwitchSoundAndMusicAndKeepThem()
    {
        var r = Saves.OnMain(0, 0, 1);
        r.Do("click OnBtn_Setting", "wait 1");
        // The replace lets either form of the sound button in the screen dump pass.
        Assert.Contains("(FlipSound sprite0)", r.Screen().Replace("[FlipSound]", "(FlipSound sprite0)"));
        r.Do("click FlipSound", "click FlipMusic");
        Assert.Equal("sprite1", r.overall.uis.popups[3].GetComponent<PopupSetting>().msp_btn_sound.GetComponent<UnityEngine.UI.Image>().sprite.name);
        Assert.False(r.overall.ass_musicA.enabled);
        Assert.Contains("open url: https://link.example/android", r.Do("click RateUs"));
        // With sound muted, clicking, playing and swiping print no sound lines.
        Assert.DoesNotContain("sound:", r.Do("click Hide", "wait 1", "click OnBtn_ContinuePlay", "wait 1", "swipe DOG"));
        r = r.Again();
        Assert.True(r.overall.mute_sound && r.overall.mute_music);
        Assert.False(r.overall.ass_musicB.enabled);
    }

    [Fact]
    public void HiddenWordsPopupCollectsAtTen()
    {
        var words = "PEN|APE|PEA|PAL|LAP|ALE|LEAP|PALE|PEAL|PLEA";
        var r = Saves.At(0, 0, 1, ("extra_words", words), ("extra_sessionCount", 10));
        // Ten session words mark the hidden-word button full, and collecting pays one coin a word
        // (500 to 510) and resets the session count.
        Assert.True(r.overall.mainGame.extraWordButton.GetComponent<Animator>().bools["isFull"]);
        r.Do("click OnBtn_ExtraWord", "wait 1");
        Assert.Contains("txt_des2: You have found 10 hidden words!", r.Screen());
        Assert.Contains("btnText: Collect", r.Screen());
        r.Do("click OnBtn_Main", "wait 2");
        Assert.Equal(510, r.profile.coins);
        Assert.Equal(0, r.profile.extra_sessionCount);
        r.Do("click OnBtn_ExtraWord", "wait 1");
        Assert.Contains("btnText: OK", r.Screen());
        r.Do("click OnBtn_ExtraWordHelp", "wait 1");
        Assert.Contains("popupExtraWordHelp", r.Screen());
    }

    [Fact]
    public void HiddenWordBookCountsByLetterAndMasksTheUnfound()
    {
        var r = Saves.At(0, 0, 1, ("extra_words", "PEN|APE|PEA|PAL|LAP|ALE|LEAP|PALE|PEAL|PLEA"));
        r.Do("click OnBtn_ExtraWord", "wait 1", "click OnBtn_Book", "wait 1");
        var s = r.Screen();
        Assert.Contains("txt_overallProgress: 10/" + StaticData.self.extra_words.Count, s);
        Assert.Contains("txt_left: A", s);
        // The book counts by first letter: of the ten words, APE and ALE begin with A, out of four
        // A words in the list.
        Assert.Contains("txt_num: 2/4", s);
        Assert.DoesNotContain("txt_left: Z", s);
        r.Do("click OnBtnClick 1", "wait 1");
        s = r.Screen();
        // Unfound words show as question marks of their length, two and four here.
        Assert.Contains("word1: ??\n            word2: APE\n            word3: ALE\n            word4: ????", s);
        Assert.Contains("right_overallProgress: 2/4", s);
        Assert.Contains("(OnBtnClick)", s);
        r.Do("click MoveBack", "wait 1");
        Assert.Contains("[OnBtnClick]", r.Screen());
        // P's six found words fill more than one line; each counts once.
        r.Do("click OnBtnClick 9", "wait 1");
        s = r.Screen();
        Assert.Contains("word1: PEAL\n            word2: PLEA", s);
        // The six P words found are PEN, PEA, PAL, PALE, PEAL and PLEA, spread over more than one
        // line yet counted once each.
        Assert.Contains("right_overallProgress: 6/6", s);
    }

    [Fact]
    public void BackKeyStepsBackAndQuits()
    {
        var r = Saves.OnMain(0, 0, 1);
        // Escape steps back from the packs to the main panel, and on the main panel it opens the
        // quit popup.
        r.Do("click OnBtn_ToLevelGroup", "wait 1", "click btn_go 1", "wait 1", "key Escape", "wait 1");
        Assert.Contains("txt_top: Packs", r.Screen());
        r.Do("key Escape", "wait 1");
        Assert.Contains("txt_userTitle", r.Screen());
        r.Do("key Escape", "wait 1");
        Assert.Contains("popupQuit", r.Screen());
        Assert.Contains("quit", r.Do("click Btn_QUIT"));
        Assert.True(r.player.ended);
    }

    [Fact]
    public void InfoPopupClosesWithHideOrEscape()
    {
        var r = Saves.OnMain(0, 0, 1);
        r.overall.uis.ShowInfo("hello");
        r.Do("wait 1");
        Assert.Contains("txt: hello", r.Screen());
        r.Do("key Escape", "wait 1");
        Assert.DoesNotContain("popupInfo", r.Screen());
    }

    [Fact]
    public void ShareAndTheLinkPrint()
    {
        var r = Saves.OnMain(0, 0, 1);
        Assert.Contains("share: Download game from Google Play: https://share.example/android", r.Do("click Share", "wait 1"));
        Assert.Contains("popupShare", r.Screen());
        r.Do("click Hide", "wait 1");
        Assert.Contains("Click on the more_games", r.Do("click link"));
    }

    /// <summary>
    /// The bytes are written with BinaryWriter (four-byte little-endian ints, one-byte bools), each
    /// string as an int length followed by its UTF-8 bytes, and the whole stream is encoded as
    /// Base64.
    /// </summary>
    static string OldSave(int coins, bool noAds, int picker, int pack, int level, string words)
    {
        var b = new MemoryStream();
        var w = new BinaryWriter(b);
        w.Write(coins); w.Write(7); w.Write(noAds); w.Write(false); w.Write(true); w.Write(false); w.Write(false); w.Write(false);
        w.Write(Today); w.Write(3); w.Write(picker); w.Write(pack); w.Write(level);
        foreach (var s in new[] { words, "" }) { var bytes = Encoding.UTF8.GetBytes(s); w.Write(bytes.Length); w.Write(bytes); }
        w.Write(0); w.Write(0); w.Write(2);
        return Convert.ToBase64String(b.ToArray());
    }

    [Fact]
    public void AnOldSaveIsTakenOver()
    {
        // A save stored under the WORD*5 key is taken over on start: the word string STAR*RAT
        // splits on '*', and the file is rewritten without that key.
        var r = new Run(Saves.File("{\"WORD*5\":\"" + OldSave(321, true, 0, 0, 1, "STAR*RAT") + "\"}"));
        r.Do("wait 1");
        Assert.Equal(321, r.profile.coins);
        Assert.True(r.profile.has_noAds && r.profile.mute_music && !r.profile.show_intro);
        Assert.Equal(1, r.profile.comp_level);
        Assert.Equal(2, r.profile.suspen_globalId);
        Assert.Equal(new[] { "STAR", "RAT" }, r.profile.suspen_words);
        var saved = File.ReadAllText(r.prefs);
        Assert.DoesNotContain("WORD*5", saved);
        Assert.Contains("\"coins\": 321", saved);

        // A value that is not Base64 falls back to a fresh profile with 200 coins and the intro
        // on.
        File.WriteAllText(r.prefs, "{\"WORD*5\":\"not base64!\"}");
        r = new Run(r.prefs);
        Assert.Equal(200, r.profile.coins);
        Assert.True(r.profile.show_intro);
    }

    [Fact]
    public void DebugSwitchesNeedTheMasterSwitch()
    {
        // Without Debug_Active the other debug switches change nothing: hints still cost 25 and
        // ads stay on.
        var r = new Run(null, "DebugSetting.hintFree=true", "DebugSetting.hasNoAds=true");
        Assert.Equal(25, ConstData.Hint_Cost);
        Assert.False(r.profile.has_noAds);
        try
        {
            r = new Run(null, "DebugSetting.Debug_Active=true", "DebugSetting.hintFree=true", "DebugSetting.hasNoAds=true",
                "DebugSetting.useTestJson=true", "DebugSetting.completeSomeHiddenWord=true", "DebugSetting.ShowHeyzapTest=true",
                "DebugSetting.AlwaysButterfly=true", "DebugSetting.allIsHinddenWord=true", "DebugSetting.canStartAnyLevel=true");
            Assert.Equal(0, ConstData.Hint_Cost);
            Assert.True(r.profile.has_noAds);
            Assert.Single(StaticData.self.pickers);
            Assert.InRange(r.profile.extra_words.Count, 1, 20);
            Assert.Contains("ad: mediation test suite shown", r.log.ToString());
            r.Do("wait 2", "click OnCloseIntro", "wait 1", "click Hide", "wait 1", "click OnBtn_Get", "wait 1");
            Assert.Contains("Trial T 1", r.Screen());
            Assert.True(r.overall.mainGame.butterfly.activeSelf);
            Assert.Contains("SID30_hinddenWord", r.Do("swipe OGD"));
        }
        finally { ConstData.Hint_Cost = 25; }

        r = new Run(null, "DebugSetting.Debug_Active=true", "DebugSetting.skipIfRewardVideoNotReady=true", "DebugSetting.canStartAnyLevel=true");
        // With no rewarded ad ready, the skip switch still pays the reward, and canStartAnyLevel
        // opens pack 4.
        Heyzap.HZIncentivizedAd.hasAd = false;
        r.Do("wait 2", "click OnCloseIntro", "wait 1", "click OnBtn_Get", "wait 1", "key Escape", "wait 1", "click OnBtn_QuitGame", "wait 1",
            "click OnBtn_Shop", "wait 1", "click btn 1", "wait 1");
        Assert.Contains("popupRewardAdDone", r.Screen());
        r.Do("click OnBtn_collect", "wait 1", "click Hide", "wait 1", "click OnBtn_ToLevelGroup", "wait 1", "click btn_go 4", "wait 1");
        Assert.Contains("txt_pack_name: Dusk B", r.Screen());

        var prefs = r.Again().prefs;
        // forceNewProfile resets the earlier save to 200 coins, and ignoring the day interval
        // shows the bonus popup again.
        r = new Run(prefs, "DebugSetting.Debug_Active=true", "DebugSetting.dailyBonus_ignoreDayInterval=true", "DebugSetting.forceNewProfile=true");
        r.Do("wait 2");
        Assert.Contains("popupDailyBonus", r.Screen());
        Assert.Equal(200, r.profile.coins);
    }

    [Fact]
    public void EditorDataCheckWarnsOfBadLevels()
    {
        var level = new SD_Level { all_letters = "CAT", common_letter = "A" };
        level.answers = new System.Collections.Generic.List<string> { "CAT", "DOG", "CAT" };
        var log = new StringBuilder();
        Debug.output = s => log.AppendLine(s);
        // TestLevel logs a warning for an answer not made from the level's letters, one for a
        // repeated answer, and one for an answer without the common letter.
        level.TestLevel("p", "k", 0);
        Assert.Contains("impossible answer (DOG)", log.ToString());
        level.answers = new System.Collections.Generic.List<string> { "CAT", "CAT", "TA", "CT" };
        level.TestLevel("p", "k", 0);
        Assert.Contains("same answer (CAT)", log.ToString());
        Assert.Contains("Common LetterA is not in answer CT", log.ToString());
    }

    [Fact]
    public void LargeCoinCountsShowInThousands()
    {
        var r = Saves.OnMain(0, 0, 1, ("coins", 123456));
        // 123456 coins show as 123K, whole thousands only.
        Assert.Contains("txt_coin: 123K", r.Screen());
    }

    [Fact]
    public void ProfileSavesAndLoadsEveryField()
    {
        var r = new Run();
        var p = r.profile;
        p.coins = 7; p.xp = 8; p.has_noAds = true; p.mute_sound = true; p.rate_done = true; p.comp_level = 3;
        p.suspen_words.Add("A"); p.suspen_words.Add("B"); p.extra_words.Add("PEN"); p.gingerWord = "G";
        p.startKit_triggerTime = new DateTime(2026, 1, 2, 3, 4, 5); p.dc_days.Add(new DateTime(2026, 2, 3));
        p.butterfly_status = "P?N"; p.inday_progess = 2;
        p.SaveGame();
        r.Do("wait 1");
        r = r.Again();
        p = r.profile;
        Assert.Equal((7, 8, 3, "G", "P?N", 2), (p.coins, p.xp, p.comp_level, p.gingerWord, p.butterfly_status, p.inday_progess));
        Assert.True(p.has_noAds && p.mute_sound && p.rate_done);
        Assert.Equal(new[] { "A", "B" }, p.suspen_words);
        Assert.Equal(new DateTime(2026, 1, 2, 3, 4, 5), p.startKit_triggerTime);
        Assert.Equal(new[] { new DateTime(2026, 2, 3) }, p.dc_days);

        // Negative coins in the file load as the 200 coins of a new profile.
        File.WriteAllText(r.prefs, "{\"coins\":-5}");
        r = new Run(r.prefs);
        Assert.Equal(200, r.profile.coins);
    }

    [Fact]
    public void SmallHelpers()
    {
        // Five bytes hold an int of 1 (little-endian) and a bool of true; reading another int past
        // the end gives 0 and sets hasError.
        var bytes = new byte[] { 1, 0, 0, 0, 1 };
        var reader = new LittleStreamReader(ref bytes);
        Assert.Equal(1, reader.ReadInt());
        Assert.True(reader.ReadBool());
        Assert.False(reader.hasError);
        Assert.Equal(0, reader.ReadInt());
        Assert.True(reader.hasError);
        Assert.Null(ProfileUtils.GetBytesFromBase64("%%"));
        Assert.Equal(0, Profile.GetDay(DateTime.MinValue));
        Assert.Equal(1, Profile.GetDay(DateTime.MinValue.AddHours(25)));
        // Each pair of hex digits becomes a channel of byte/255: FF gives 1, 80 gives 128/255, 40
        // gives 64/255; the '#' is optional.
        var c = ColorTools.HexToColor("#FF800040");
        Assert.Equal((1f, 128 / 255f, 0f, 64 / 255f), (c.r, c.g, c.b, c.a));
        Assert.Equal(1f, ColorTools.HexToColor("00FF00").g);
    }

    [Fact]
    public void StoreAnswersEachProductType()
    {
        var r = Saves.OnMain(0, 0, 1);
        StandInStore.paysForTests = true;
        // Buying row 6 sets startKit_anyPurchased as well as no ads, but not startKitPurchased.
        foreach (var i in new[] { 2, 6 }) r.overall.iap.Purchase(ConstData.Shop_Items[i].shopId);
        r.Do("wait 1");
        Assert.Equal(600, r.profile.coins);
        Assert.True(r.profile.has_noAds && r.profile.startKit_anyPurchased);
        Assert.False(r.profile.startKitPurchased);
        r.overall.iap.RecoverPurchase();
        r.Do("wait 1");
        Assert.Contains("Recover Failed", r.Screen());
    }
}
