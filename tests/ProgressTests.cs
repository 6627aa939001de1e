/*
 * Drives the game through a scripted Run and checks the pack screen, level lists, Continue,
 * finishing packs and pickers, rating prompts and interstitial ads. Do feeds the Run clicks, key
 * presses and waits, and returns the event log, while Screen returns a text dump of the current
 * UI. Each test builds its own Run from a Saves helper, so no state carries over between tests.
 * The last test skips the script and calls the render methods directly after rewriting
 * comp_sdLevel.
 */
using UnityEngine;
using System.Linq;
using Xunit;

/// <summary>Level groups, packs and levels, pack and picker completion, rating and ads.</summary>
public class ProgressTests
{
    [Fact]
    public void LevelGroupsShowPacksAndTheirStatesAndTheBanner()
    {
        var r = Saves.OnMain(0, 1, 0);
        // The log from Do holds the events of the steps passed in that call, so the banner is
        // checked on this call's result.
        var log = r.Do("click OnBtn_ToLevelGroup", "wait 1");
        Assert.Contains("ad: banner shown", log);
        var s = r.Screen();
        Assert.Contains("txt_top: Packs", s);
        Assert.Contains("txt_pickerName: Apprentice", s);
        Assert.Contains("txt_packName: Daybreak B", s);
        Assert.Contains("txt_count: 5 levels", s);
        // Splitting on the clone name and skipping the first chunk leaves one string per pack
        // cell, in screen order: finished, then open, then locked.
        var cells = s.Split("tp_unitCell(Clone)").Skip(1).ToList();
        Assert.Contains("(img_complete)", cells[0]);
        Assert.Contains("(img_go)", cells[1]);
        Assert.Contains("(img_lock)", cells[2]);
        Assert.Contains("ad: banner hidden", r.Do("click OnBtn_BackToPickerSelect", "wait 1"));
        Assert.Contains("txt_userTitle", r.Screen());
    }

    [Fact]
    public void ALockedPackSaysSo()
    {
        var r = Saves.OnMain(0, 0, 1);
        // Going into a locked pack shows a notice instead of its level list.
        r.Do("click OnBtn_ToLevelGroup", "wait 1", "click btn_go 2", "wait 1");
        Assert.Contains("txt: You need to complete previous level!", r.Screen());
    }

    [Fact]
    public void APacksLevelsAreCrossedNextOrLocked()
    {
        var r = Saves.OnMain(0, 0, 2);
        r.Do("click OnBtn_ToLevelGroup", "wait 1", "click btn_go 1", "wait 1");
        var s = r.Screen();
        Assert.Contains("txt_top: Levels", s);
        // Each chunk is one level row, so the pack's five levels give five entries: finished rows
        // are crossed, the next row is open and later rows are locked.
        var units = s.Split("tp_levelUnit(Clone)").Skip(1).ToList();
        Assert.Equal(5, units.Count);
        Assert.Contains("(img_cross)", units[1]);
        Assert.Contains("tp_tinyLetter(Clone): S", units[1]);
        Assert.DoesNotContain("(img_cross)", units[2]);
        Assert.Contains("tp_tinyLetter(Clone): R", units[2]);
        Assert.Contains("(img_lock)", units[3]);
        // Play on a locked row raises a popup, which Hide dismisses before going back.
        r.Do("click btn_play 4", "wait 1");
        Assert.Contains("Complete previous level first.", r.Screen());
        r.Do("click Hide", "wait 1", "click OnBtn_BackToPickerSelect", "wait 1");
        Assert.Contains("txt_top: Packs", r.Screen());
        // Waiting only 0.2 seconds leaves the black cover up, so the Hint click is logged against
        // the cover.
        r.Do("click btn_go 1", "wait 1", "click btn_play 3", "wait 0.2");
        Assert.Contains("the black cover is up", r.Do("click Hint"));
        r.Do("wait 1");
        Assert.Contains("txt_level: Sunrise A 3", r.Screen());
    }

    [Fact]
    public void ContinueStartsTheLevelAfterTheFurthestOrTheLastAgain()
    {
        var r = Saves.OnMain(0, 1, 2);
        r.Do("click OnBtn_ContinuePlay", "wait 1");
        Assert.Contains("txt_level: Daybreak B 3", r.Screen());
        // Extra tuples override saved values; here the comp_ entries mark the final level as
        // furthest, so that level is replayed.
        r = Saves.At(1, 1, 4, ("comp_picker", 1), ("comp_pack", 1), ("comp_level", 4));
        Assert.Contains("txt_level: Dusk B 5", r.Screen());
    }

    [Fact]
    public void FinishingAPackStickersItAndUnlocksTheNext()
    {
        var r = Saves.At(0, 0, 4);
        // The key combination finishes the level without swiping, and the wait lets the results
        // screen appear.
        r.Do("key LeftShift+Space", "wait 2");
        var log = r.Do("click OnClk_Continue", "wait 1");
        Assert.Contains("the level group's cover is up", r.Do("click btn_go 2"));
        // The log keeps accumulating so sounds from the sticker and unload animations in the next
        // four seconds are counted.
        log += r.Do("wait 4");
        Assert.Contains("sound: SID16_stick", log);
        Assert.Contains("sound: SID18_unloadPack", log);
        var cells = r.Screen().Split("tp_unitCell(Clone)").Skip(1).ToList();
        Assert.Contains("(img_complete)", cells[0]);
        Assert.Contains("(img_go)", cells[1]);
    }

    [Fact]
    public void FinishingAPickerPromotesAndUnlocksTheNextPicker()
    {
        var r = Saves.At(0, 1, 4);
        r.Do("key LeftShift+Space", "wait 2", "click OnClk_Continue", "wait 1");
        Assert.Contains("Promoted to Baker Baker", r.Screen());
        var log = r.Do("click OnBtnClose", "wait 10");
        Assert.Contains("sound: SID17_badge", log);
        Assert.Contains("sound: SID18_unloadPack", log);
        // The newline and indentation match the Screen dump's layout, so this checks that
        // img_complete sits directly under the Apprentice name.
        Assert.Contains("txt_pickerName: Apprentice\n            (img_complete)", r.Screen());
        r.Do("click OnBtn_BackToPickerSelect", "wait 1");
        Assert.Contains("txt_userTitle: Baker", r.Screen());
    }

    [Fact]
    public void RatingIsAskedOnAFirstLevelOfTheSecondPicker()
    {
        var r = Saves.At(1, 0, 0);
        r.Do("key LeftShift+Space", "wait 2", "click OnClk_Continue", "wait 1");
        Assert.Contains("txt_level: Noon A 2", r.Screen());
        // Like opens the store link and sets rate_done on the profile.
        Assert.Contains("open url: https://link.example/android", r.Do("click OnBtn_Like"));
        Assert.True(r.profile.rate_done);

        r = Saves.At(1, 1, 0);
        // Answering No sets hide_rate, after which RateUs in settings opens no link.
        r.Do("key LeftShift+Space", "wait 2", "click OnClk_Continue", "wait 1", "click OnBtn_No", "wait 1");
        Assert.True(r.profile.hide_rate);
        Assert.DoesNotContain("open url", r.Do("click OnBtn_Setting", "wait 1", "click RateUs"));

        r = Saves.At(1, 1, 0);
        r.Do("key LeftShift+Space", "wait 2", "click OnClk_Continue", "wait 1", "click OnBtn_Think", "wait 1");
        Assert.False(r.profile.rate_done);

        // The Run is built only to set the isAmazon flag, after which GetUrlLink is read straight
        // from ConstData.
        r = new Run(null, "OverallScript.isAmazon=true");
        Assert.Contains("amazon.com", ConstData.GetUrlLink());
    }

    [Fact]
    public void InterstitialsShowFromTheSecondPickerWithACooldown()
    {
        var r = Saves.At(1, 0, 1);
        // A second interstitial within the cooldown is refused even on pause and resume, but after
        // 60 seconds resuming shows one.
        Assert.Contains("ad: interstitial shown", r.Do("key LeftShift+Space", "wait 2", "click OnClk_Continue", "wait 1"));
        Assert.DoesNotContain("ad: interstitial shown", r.Do("key LeftShift+Space", "wait 2", "click OnClk_Continue", "wait 1", "pause", "resume"));
        r.Do("wait 60");
        Assert.Contains("ad: interstitial shown", r.Do("pause", "resume"));

        r = Saves.At(0, 0, 1);
        // In the first picker, finishing a level shows no interstitial, but a pause and resume
        // still does.
        Assert.DoesNotContain("ad: interstitial shown", r.Do("key LeftShift+Space", "wait 2", "click OnClk_Continue", "wait 1"));
        Assert.Contains("ad: interstitial shown", r.Do("pause", "resume"));

        r = Saves.At(1, 0, 1, ("has_noAds", 1));
        Assert.DoesNotContain("ad: interstitial shown", r.Do("key LeftShift+Space", "wait 2", "click OnClk_Continue", "wait 1", "pause", "resume"));
    }

    [Fact]
    public void LockRulesAtTheEdgesOfPacksAndLevels()
    {
        // Furthest finished is global 4 (Sunrise A 5): pack 0 done, pack 1 open, later locked.
        var r = Saves.OnMain(0, 1, 0);
        var data = StaticData.self;
        var ui = r.overall.uis.panelLevelGroup;
        // Only clones are kept, which skips the hidden templates; units[0] and units[1] are the
        // first two pickers' groups.
        var units = ui.GetComponentsInChildren<LevelGroupUnit>(true).Where(u => u.name.EndsWith("(Clone)")).ToList();
        var cell = units[1].packs[0];
        cell.RenderPack(1, 0, data.pickers[1].packs[0]);
        Assert.True(cell.img_lock.enabled);
        cell = units[0].packs[1];
        cell.RenderPack(0, 1, data.pickers[0].packs[1]);
        Assert.True(cell.img_go.enabled);
        // Pack 1 holds global levels 5 to 9, so with furthest at 8 it stays open, and at 9 it
        // turns complete.
        r.overall.comp_sdLevel = data.global_levels[8];
        cell.RenderPack(0, 1, data.pickers[0].packs[1]);
        Assert.True(cell.img_go.enabled);
        r.overall.comp_sdLevel = data.global_levels[9];
        cell.RenderPack(0, 1, data.pickers[0].packs[1]);
        Assert.True(cell.img_complete.enabled);

        // A new level row is cloned from the template and activated before it is rendered.
        var level = Object.Instantiate(ui.tp_levelUnit, ui.container_levels).GetComponent<LevelSelectUnit>();
        level.gameObject.SetActive(true);
        // Picker 0, pack 1, level 4 is global 9: it is crossed with comp_sdLevel at 9, open at 8
        // as the next level, and locked at 7.
        level.RenderLevel(0, 1, 4);
        Assert.True(level.img_cross.enabled);
        r.overall.comp_sdLevel = data.global_levels[8];
        level.RenderLevel(0, 1, 4);
        Assert.False(level.img_cross.enabled || level.img_lock.enabled);
        r.overall.comp_sdLevel = data.global_levels[7];
        level.RenderLevel(0, 1, 4);
        Assert.True(level.img_lock.enabled);
    }
}
