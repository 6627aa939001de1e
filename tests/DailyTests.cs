/*
 * Exercises the daily challenge from the daily panel: which three puzzles a given day gets, the
 * letter-grid play rules, hints, resets, rewards and the saved daily keys. Each test starts on the
 * main panel through Saves.OnMain with chosen daily keys, opens the daily panel with Daily, and
 * reads the screen dump or the profile. Day writes dates in the round-trip format the save keys
 * hold, and the tests set dc_firstDay and inday_date relative to today, so the same day index
 * comes out whenever they run.
 */
using System;
using System.Globalization;
using System.Linq;
using Xunit;

/// <summary>The daily challenge: the daily panel, the letter-grid game and its complete popup.</summary>
public class DailyTests
{
    static string Day(int daysFromToday) => DateTime.Today.AddDays(daysFromToday).ToString("o", CultureInfo.InvariantCulture);

    /// <summary>On the daily panel, with these saved daily keys.</summary>
    static Run Daily(params (string, object)[] keys)
    {
        var r = Saves.OnMain(0, 0, 1, keys);
        r.Do("click OnBtn_DailyPanel", "wait 1");
        return r;
    }

    /// <summary>
    /// Takes the first screen line holding txt_hint, trimmed, so callers compare the whole
    /// "txt_hint: name" text.
    /// </summary>
    static string Hint(Run r) => r.Screen().Split('\n').First(l => l.Contains("txt_hint")).Trim();

    [Fact]
    public void DailyPanelShowsTodayAndSavesTheFirstDay()
    {
        var r = Daily();
        var s = r.Screen();
        Assert.Contains("txt_book_Month: " + DateTime.Today.ToString("MMMM").ToUpperInvariant(), s);
        Assert.Contains("txt_book_Day: " + DateTime.Today.Day, s);
        Assert.Contains("txt_book_WorkDay: " + DateTime.Today.ToString("ddd"), s);
        // A player with no saved daily days sees the reward window from 0 to 10 days.
        Assert.Contains("txt_bar_left: 0 Days", s);
        Assert.Contains("txt_bar_right: 10 Days", s);
        Assert.DoesNotContain("msp_inday", s);
        Assert.DoesNotContain("img_badge", s);
        Assert.Equal(DateTime.Today, r.profile.dc_firstDay);
        r.Do("click OnBtn_BackToMain", "wait 1");
        Assert.Contains("txt_userTitle", r.Screen());
    }

    [Fact]
    public void PlayingTakesNeighbouringLettersHintsAndResets()
    {
        var r = Daily();
        r.Do("click OnBtn_Play", "wait 1");
        var s = r.Screen();
        Assert.Contains("txt_hint: Animals", s);
        // Nine letter tiles and three blank rows fit the first daily level, whose letters
        // CAT0DOG0EMU00000 hold nine letters besides the zeros and whose answers are three words.
        Assert.Equal(9, s.Split('\n').Count(l => l.Contains("tp_letter(Clone)")));
        Assert.Equal(3, s.Split('\n').Count(l => l.Contains("tp_answerRow(Clone): _")));
        Assert.Contains("SID5_right_word_a", r.Do("swipe DOG", "wait 1"));
        s = r.Screen();
        Assert.Contains("tp_answerRow(Clone): D O G", s);
        Assert.DoesNotContain("tp_letter(Clone): D", s);
        Assert.Contains("SID6_wrong_word", r.Do("swipe CAE"));
        r.Do("click Hint", "wait 1");
        // A hint costs 25 coins here, so the 500 coins of the save drop to 475.
        Assert.Equal(475, r.profile.coins);
        Assert.Contains("tp_answerRow(Clone): C _ _", r.Screen());
        r.Do("click Reset", "wait 1");
        s = r.Screen();
        Assert.Contains("tp_letter(Clone): D", s);
        // The trailing newline pins a row of exactly three blanks: Reset clears the found DOG but
        // keeps the hinted C in the other row.
        Assert.Contains("tp_answerRow(Clone): _ _ _\n", s);
        Assert.Contains("tp_answerRow(Clone): C _ _", s);
        // LeftShift+Space finishes the current puzzle at once; the other tests use it the same
        // way.
        r.Do("key LeftShift+Space", "wait 2");
        Assert.Contains("popupDailyComplete", r.Screen());
    }

    [Fact]
    public void ThreePuzzlesADayThenTheNextDaysThreeWrappingAround()
    {
        var r = Daily();
        // Finishing the first puzzle shows the complete popup, and each later wait brings on the
        // next puzzle of the same day: Animals, then Weather, then At the bakery.
        r.Do("click OnBtn_Play", "wait 1", "swipe CAT", "swipe DOG", "swipe EMU", "wait 2");
        Assert.Contains("popupDailyComplete", r.Screen());
        r.Do("wait 3");
        Assert.Equal("txt_hint: Weather", Hint(r));
        r.Do("key LeftShift+Space", "wait 5");
        Assert.Equal("txt_hint: At the bakery", Hint(r));
        r.Do("key LeftShift+Space", "wait 5");
        var s = r.Screen();
        Assert.Contains("(msp_inday sprite2)", s);
        Assert.Contains("(img_badge)", s);
        Assert.Equal(3, r.profile.dc_days.Count);
        // With all three of today's puzzles done, Play leaves the player on the daily panel.
        r.Do("click OnBtn_Play", "wait 1");
        Assert.Contains("txt_book_Day", r.Screen());

        // First day yesterday with yesterday's three puzzles done makes today day 1, whose first
        // puzzle is Colours and more; two days after the first day, six puzzles cover only two
        // days, so day 2 wraps round to Animals.
        r = Daily(("dc_firstDay", Day(-1)), ("inday_date", Day(-1)), ("inday_progess", 3));
        r.Do("click OnBtn_Play", "wait 1");
        Assert.Equal("txt_hint: Colours and more", Hint(r));
        r = Daily(("dc_firstDay", Day(-2)), ("inday_date", Day(-1)), ("inday_progess", 3));
        r.Do("click OnBtn_Play", "wait 1");
        Assert.Equal("txt_hint: Animals", Hint(r));
    }

    [Fact]
    public void LeftOverProgressOffersAReset()
    {
        // Progress left over from an earlier day offers OnBtn_Reset in place of btn_reset_replace.
        var r = Daily(("dc_firstDay", Day(-1)), ("inday_date", Day(-1)), ("inday_progess", 1));
        var s = r.Screen();
        Assert.Contains("[OnBtn_Reset]", s);
        Assert.DoesNotContain("btn_reset_replace", s);
        r.Do("click OnBtn_Reset", "wait 1");
        s = r.Screen();
        Assert.DoesNotContain("OnBtn_Reset", s);
        Assert.Contains("(btn_reset_replace)", s);
        Assert.Equal(0, r.profile.inday_progess);
        Assert.Equal(DateTime.Today, r.profile.inday_date);
        r.Do("click OnBtn_Play", "wait 1");
        Assert.Equal("txt_hint: Colours and more", Hint(r));

        // Without the reset, Play goes on with yesterday's unfinished run, so progress 1 gives
        // yesterday's second puzzle, Weather.
        r = Daily(("dc_firstDay", Day(-1)), ("inday_date", Day(-1)), ("inday_progess", 1));
        r.Do("click OnBtn_Play", "wait 1");
        Assert.Equal("txt_hint: Weather", Hint(r));

        // A first day in the future hides the reset and leaves the saved progress untouched.
        r = Daily(("dc_firstDay", Day(1)), ("inday_date", Day(-1)), ("inday_progess", 1));
        Assert.Contains("(btn_reset_replace)", r.Screen());
        Assert.Equal(1, r.profile.inday_progess);
    }

    [Fact]
    public void GetRewardMovesTheWindowByTenDays()
    {
        // Eleven played days in a row before today allow one reward: the first click moves the
        // window from 0–10 to 10–20, and the second changes nothing, since only one reward count
        // is saved.
        var days = string.Join("|", Enumerable.Range(1, 11).Select(d => Day(-d)));
        var r = Daily(("dc_days", days));
        r.Do("click OnBtn_GetReward", "wait 1", "click OnBtn_GetReward", "wait 1");
        Assert.Contains("txt_bar_left: 10 Days", r.Screen());
        Assert.Contains("txt_bar_right: 20 Days", r.Screen());
        r = r.Again();
        Assert.Equal(1, r.profile.dc_rewardGetTimes);
    }

    [Fact]
    public void PuzzleChoiceNeedsWholeCycles()
    {
        var r = Daily();
        var data = StaticData.self;
        var all = data.daily_levels.ToList();
        // Two daily levels cannot fill a day of three, so ContinueDailyLevel starts no grid game.
        data.daily_levels.RemoveRange(2, all.Count - 2);
        r.overall.ContinueDailyLevel();
        Assert.False(r.overall.gridGame.gameObject.activeSelf);
        data.daily_levels.Clear();
        data.daily_levels.AddRange(all);
        // With the six levels back, day 3 wraps to day 1 of the two-day cycle, and progress 1
        // picks that day's second puzzle, Groceries.
        r.profile.dc_firstDay = DateTime.Today.AddDays(-3);
        r.profile.inday_progess = 1;
        r.overall.ContinueDailyLevel();
        Assert.Equal("Groceries", r.overall.gridGame.txt_hint.text);
    }

    [Fact]
    public void GridLettersMustNeighbourTheLastOne()
    {
        var r = Daily();
        r.Do("click OnBtn_Play", "wait 1");
        Assert.Contains("SID6_wrong_word", r.Do("swipe CAM"));
        Assert.Contains("SID5_right_word_a", r.Do("swipe CAT"));
        Assert.Contains("SID5_right_word_a", r.Do("swipe EMU"));
        // DGO holds the right letters of DOG in the wrong order, so it is refused.
        Assert.Contains("SID6_wrong_word", r.Do("swipe DGO"));
        r = Daily(("dc_firstDay", Day(0)), ("inday_date", Day(0)), ("inday_progess", 1));
        r.Do("click OnBtn_Play", "wait 1");
        Assert.Contains("SID5_right_word_a", r.Do("swipe SUNF"));
    }

    [Fact]
    public void EveryDailyAnswerIsAPathOfNeighbours()
    {
        var r = Daily();
        foreach (var level in StaticData.self.daily_levels)
        {
            // Each level is loaded straight into the grid game, and every answer must be taken,
            // which shows the letter layout lets each answer be swiped through neighbouring cells.
            r.overall.uis.SwitchPanel(r.overall.gridGame);
            r.overall.gridGame.PrepareForDailyLevel(level, 0);
            foreach (var answer in level.answers)
                Assert.Contains("SID5_right_word", r.Do("swipe " + answer));
            // The wait lets the complete popup appear, and Hide closes it before the next level is
            // loaded.
            r.Do("wait 2.5", "click Hide", "wait 1");
        }
    }
}
