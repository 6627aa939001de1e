/*
 * Plays a new game from first launch, covering title values, the intro, the daily bonus popup that
 * interrupts the first swipe, and right, wrong and accepted words. It then checks the results
 * screen and its coin reward, and a restart that resumes on the next level.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void NewGameStartsPlaysTheFirstLevelAndResumesTheNext()
    {
        var r = new Run();
        r.Do("wait 2");
        var screen = r.Screen();
        Assert.Contains("txt_userTitle: Apprentice", screen);
        Assert.Contains("txt_coin: 200", screen);
        Assert.Contains("txt_days: Today", screen);
        Assert.Contains("[btn_right]", screen);
        Assert.Contains("(btn_left)", screen);

        r.Do("click OnCloseIntro", "wait 1");
        Assert.Contains("txt_level: Sunrise A 1", r.Screen());
        Assert.Contains("tp_answerRow(Clone): _ _ _", r.Screen());
        // The first swipe is swallowed by the daily bonus popup, so after Get adds 25 coins (200
        // to 225) CAT is swiped again.
        Assert.Contains("popupDailyBonus is on top", r.Do("swipe CAT"));
        r.Do("click OnBtn_Get", "wait 1");
        Assert.Contains("txt_coin: 225", r.Screen());

        Assert.Contains("sound: SID5_right_word_a", r.Do("swipe CAT"));
        Assert.Contains("tp_answerRow(Clone): C A T", r.Screen());
        Assert.Contains("sound: SID6_wrong_word", r.Do("swipe TAC"));
        // ACT completes the level, and the +3 reward takes coins from 225 to 228.
        r.Do("swipe ACT", "wait 2");
        screen = r.Screen();
        Assert.Contains("txt_title_name: Sunrise A", screen);
        Assert.Contains("txt_title_level: Level 1", screen);
        Assert.Contains("txt_coin: +3", screen);
        Assert.Contains("txt_coin: 228", screen);
        r.Do("click OnClk_Continue", "wait 1");
        Assert.Contains("txt_level: Sunrise A 2", r.Screen());

        // Again restarts with the saved progress, so Continue lands on level 2 and the intro is
        // not shown again.
        r = r.Again();
        r.Do("wait 2", "click OnBtn_ContinuePlay", "wait 1");
        Assert.Contains("txt_level: Sunrise A 2", r.Screen());
        Assert.DoesNotContain("popupIntro", r.Screen());
    }
}
