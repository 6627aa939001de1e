/*
 * Drives the word-swipe level game through the harness. Each test starts from a crafted save
 * through Saves.At, feeds swipe, click, key and wait commands, and checks the printed sound and ad
 * lines, the text screen dump and the profile. Rows keeps only the trimmed answer-row lines, so
 * board states can be compared before and after an action. The last tests call the static rules in
 * MainGame and ConstData directly.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The level game (MainGame).</summary>
public class GameTests
{
    static string Rows(Run r) => string.Join("\n", r.Screen().Split('\n').Where(l => l.Contains("tp_answerRow")).Select(l => l.Trim()));

    [Fact]
    public void WordsSoundByLengthRepeatsAndWrongOnesChangeNothing()
    {
        var r = Saves.At(0, 0, 1);
        // The right-word sound goes by length: three letters give _a, four give _b, and six give
        // _c (BUTTER, below).
        Assert.Contains("SID5_right_word_a", r.Do("swipe DOS-G"));
        Assert.Contains("SID5_right_word_b", r.Do("swipe DOGS"));
        var rows = Rows(r);
        Assert.Contains("SID7_repeated_word", r.Do("swipe DOG"));
        Assert.Contains("SID6_wrong_word", r.Do("swipe GDO"));
        // Repeated and wrong words leave every answer row as it was.
        Assert.Equal(rows, Rows(r));
        // Five one-letter swipes play no wrong-word sound, and afterwards the Swipe the Letters!
        // tip is expected.
        for (int i = 0; i < 5; i++) Assert.DoesNotContain("sound: SID6", r.Do("swipe D"));
        r.Do("wait 1.2");
        Assert.Contains("ingamePopup_text: Swipe the Letters!", r.Screen());

        r = Saves.At(1, 1, 1);
        Assert.Contains("SID5_right_word_c", r.Do("swipe BUTTER"));
    }

    [Fact]
    public void HelpButtonAppearsAfterThreeWrongWords()
    {
        var r = Saves.At(0, 0, 1);
        // Two wrong words are not enough to show the help button; the third one shows it.
        r.Do("swipe GSD", "swipe SDG");
        Assert.DoesNotContain("OnBtn_Help", r.Screen());
        r.Do("swipe DSG", "wait 0.5");
        r.Do("click OnBtn_Help", "wait 1");
        Assert.Contains("popupHelp", r.Screen());
        r.Do("click Hide", "wait 1");
        Assert.DoesNotContain("popupHelp", r.Screen());
    }

    [Fact]
    public void HiddenWordsAreFoundOnceKeptAndNeedAnAnswersLength()
    {
        var r = Saves.At(0, 0, 1);
        // A hidden word is stored in profile.extra_words, and the test checks that it survives a
        // restart; swiping it again plays the repeated sound and the found-before text.
        Assert.Contains("SID30_hinddenWord", r.Do("swipe SOD", "wait 1.2"));
        Assert.Contains("You have found a hidden word!", r.Screen());
        Assert.Contains("SOD", r.profile.extra_words);
        r.Do("wait 1");
        r = r.Again();
        Assert.Contains("SOD", r.profile.extra_words);
        r.Do("wait 2", "click OnBtn_ContinuePlay", "wait 1");
        Assert.Contains("SID7_repeated_word", r.Do("swipe SOD", "wait 1.2"));
        Assert.Contains("You have found this hidden word before!", r.Screen());

        // The first level's letters are CAT; AT is refused as a wrong word and not stored.
        r = Run.InFirstLevel();
        Assert.Contains("SID6_wrong_word", r.Do("swipe AT"));
        Assert.DoesNotContain("AT", r.profile.extra_words);
    }

    [Fact]
    public void CommonLetterIsRequired()
    {
        // At(0,1,0) saves the finished level as (0,0,4): level -1 wraps to index 4, the last level
        // of the previous pack.
        var r = Saves.At(0, 1, 0);
        // The first level of pack 1 has common letter W (see BuildTests); SON lacks it, so it is
        // wrong and not stored as hidden.
        Assert.Contains("SID6_wrong_word", r.Do("swipe SON", "wait 1.2"));
        Assert.Contains("Blue letter is required!", r.Screen());
        Assert.DoesNotContain("SON", r.profile.extra_words);
    }

    [Fact]
    public void HintShowsALetterOfTheLeastHintedRowOrSendsToTheStore()
    {
        var r = Saves.At(0, 0, 1);
        r.Do("swipe DOG");
        // With DOG found, the first hint fills a letter of another three-letter row and costs 25
        // (500 to 475); the second hint goes to a four-letter row.
        Assert.Contains("sound: SID9_hint", r.Do("click Hint", "wait 1"));
        Assert.Equal(475, r.profile.coins);
        Assert.Contains("tp_answerRow(Clone): G _ _", Rows(r));
        r.Do("click Hint", "wait 1");
        Assert.Contains("tp_answerRow(Clone): D _ _ _", Rows(r));

        // Ten coins cannot pay a 25-coin hint: the first try shows the starter kit, the next one
        // the shop, and no coins are taken.
        r = Saves.At(0, 0, 1, ("coins", 10));
        r.Do("click Hint", "wait 1");
        Assert.Contains("popupStarterKit", r.Screen());
        r.Do("click Hide", "wait 1", "click Hint", "wait 1");
        Assert.Contains("popupShop", r.Screen());
        Assert.Equal(10, r.profile.coins);
    }

    [Fact]
    public void ShuffleMovesTheLettersAndBlocksSwipesForAWhile()
    {
        var r = Saves.At(0, 1, 1);
        // Tile positions are taken before and after the shuffle so the test can show that they
        // moved.
        var before = r.overall.mainGame.letter_container.GetComponentsInChildren<Letter>().Select(l => l.transform.localPosition).ToList();
        Assert.Contains("sound: SID8_12_shuffle", r.Do("click Shuffle"));
        // Straight after the shuffle a valid word plays no right-word sound; after a second the
        // same word is taken.
        Assert.DoesNotContain("SID5", r.Do("swipe BRED"));
        r.Do("wait 1");
        var after = r.overall.mainGame.letter_container.GetComponentsInChildren<Letter>().Select(l => l.transform.localPosition).ToList();
        Assert.NotEqual(before, after);
        Assert.Contains("SID5_right_word_b", r.Do("swipe BRED"));
    }

    [Fact]
    public void LevelEndRewardsANewLevelAndNotAReplay()
    {
        // Level index 4 is shown as Level 5; finishing it the first time pays 5 coins and 5 XP and
        // raises comp_level to 4.
        var r = Saves.At(0, 0, 4);
        r.Do("key LeftShift+Space", "wait 2");
        var screen = r.Screen();
        Assert.Contains("txt_title_name: Sunrise A", screen);
        Assert.Contains("txt_title_level: Level 5", screen);
        Assert.Contains("txt_coin: +5", screen);
        Assert.Contains("txt_xp: +5", screen);
        Assert.Equal(505, r.profile.coins);
        Assert.Equal(5, r.profile.xp);
        Assert.Equal(4, r.profile.comp_level);

        r = Saves.At(0, 0, 3);
        // Picking an already finished level from the level list and finishing it shows
        // txt_already, gives no reward and leaves the coins at 500.
        r.Do("key Escape", "wait 1", "click OnBtn_QuitToLevels", "wait 1", "click btn_go 1", "wait 1", "click btn_play 1", "wait 1");
        r.Do("key LeftShift+Space", "wait 2");
        screen = r.Screen();
        Assert.Contains("txt_already", screen);
        Assert.Contains("[OnBtn_QuitToLevels]", screen);
        Assert.DoesNotContain("reward_group", screen);
        Assert.Equal(500, r.profile.coins);
        r.Do("click OnClk_Continue", "wait 1");
        Assert.Contains("txt_level: Sunrise A 2", r.Screen());
    }

    [Fact]
    public void ProgressOfTheNewestLevelIsSavedAndAnotherLevelsIgnored()
    {
        var r = Saves.At(0, 0, 1);
        // A found word and a hint on the newest level are saved and come back after a restart.
        r.Do("swipe DOG", "click Hint", "wait 1");
        var rows = Rows(r);
        r = r.Again();
        r.Do("wait 2", "click OnBtn_ContinuePlay", "wait 1.5");
        Assert.Equal(rows, Rows(r));

        // Level (0,0,1) is global level 1 (2 pickers × 2 packs × 5 levels make the 20 global
        // levels), so saved words for global level 2 are ignored.
        r = Saves.At(0, 0, 1, ("suspen_globalId", 2), ("suspen_words", "DOG"));
        Assert.DoesNotContain("D O G", Rows(r));
    }

    [Fact]
    public void DonutWordsAreMarkedAndPayTheirLength()
    {
        // GetIsDonutLevel(2, 2) is true below; the donut row is the last row, and ART pays its
        // three letters, 500 to 503.
        var r = Saves.At(0, 0, 2);
        r.Do("wait 1");
        Assert.Contains("Collect me to get more coins!", r.Screen());
        Assert.EndsWith("donut", Rows(r).Split('\n').Last());
        r.Do("swipe ART", "wait 2");
        Assert.Equal(503, r.profile.coins);

        r = Saves.At(0, 1, 1);
        Assert.Single(Rows(r).Split('\n'), l => l.EndsWith("donut"));
    }

    [Fact]
    public void GingermanEatsBreadHopsAndIsCaught()
    {
        var r = Saves.At(0, 0, 4);
        r.Do("wait 1");
        Assert.Contains("Save the bread before Gingerman eats them!", r.Screen());
        // The third answer row carries the Gingerman's bread count, 3 at the start.
        Assert.EndsWith("bread 3", Rows(r).Split('\n')[2]);
        Assert.Contains("SID24_gingerEat", r.Do("swipe HEAT", "wait 1"));
        Assert.EndsWith("bread 2", Rows(r).Split('\n')[2]);
        // Catching the Gingerman raises the coins from 500 to 502, the same as the bread left at
        // that point.
        Assert.Contains("SID26_gingerCatch", r.Do("swipe HATE", "wait 2"));
        Assert.Equal(502, r.profile.coins);

        r = Saves.At(0, 0, 4);
        Assert.Contains("SID25_gingerHop", r.Do("swipe HEAT", "wait 2", "swipe RATE", "wait 2", "swipe TEAR", "wait 2"));

        // Two words within the eating time: each eats its own bread.
        r = Saves.At(0, 0, 4);
        r.Do("wait 2", "swipe HEAT", "swipe RATE", "wait 1");
        Assert.EndsWith("bread 1", Rows(r).Split('\n')[2]);
        // The saved board, suspended words and gingerWord are restored mid-level, and the two
        // quick words must log no error.
        r = Saves.At(0, 0, 4, ("suspen_globalId", 4), ("suspen_words", "HEART|EARTH|HEAT|TEAR"), ("gingerWord", "HATE"));
        Assert.DoesNotContain("error", r.Do("swipe RATE", "swipe HATE", "wait 1"));
    }

    [Fact]
    public void ButterflyHelpsOnceGivesFreeLettersAndTakesPaidHints()
    {
        var r = Saves.At(0, 0, 3, ("butterfly_firstTime", 1));
        Assert.Contains("popupButterflyHelp", r.Screen());
        r.Do("click Hide", "wait 1");
        // After the help popup, exactly one answer row shows an upper-case letter, the butterfly's
        // free letter.
        Assert.Single(Rows(r).Split('\n'), l => l.Split(':')[1].Any(char.IsUpper));
        Assert.Contains("sound: SID9_hint", r.Do("click Hint", "wait 1"));
        Assert.Equal(475, r.profile.coins);
        var word = r.profile.butterfly_word;
        r.Do("swipe " + word, "wait 1");
        // Solving the butterfly word moves it to another word, and butterfly_status keeps both '?'
        // and upper-case letters.
        Assert.NotEqual(word, r.profile.butterfly_word);
        Assert.Contains('?', r.profile.butterfly_status);
        Assert.Contains(r.profile.butterfly_status, char.IsUpper);

        r = r.Again();
        r.Do("wait 2", "click OnBtn_ContinuePlay", "wait 1");
        // The butterfly help shows only once; after a restart it is not shown again.
        Assert.DoesNotContain("popupButterflyHelp", r.Screen());
    }

    [Fact]
    public void EncouragementShowsForFullWordsStreaksAndTheSecondToLast()
    {
        var r = Saves.At(0, 0, 2);
        var img = r.overall.mainGame.img_encourage;
        r.Do("swipe STAR", "wait 1");
        // The expected sprite names are the indices of the encouragement image's sprites after
        // each word, or each pair of words, in this level.
        Assert.Equal("sprite0", img.sprite.name);
        r.Do("swipe RATS", "wait 2", "swipe ARTS", "wait 1");
        Assert.Equal("sprite4", img.sprite.name);
        r.Do("swipe TAR", "wait 2", "swipe RAT", "wait 1");
        Assert.Equal("sprite1", img.sprite.name);
    }

    [Fact]
    public void PauseGoesBackToTheGameTheMainPanelOrTheLevels()
    {
        var r = Saves.At(0, 0, 1);
        r.Do("click OnBtn_Pause", "wait 1");
        Assert.Contains("popupPause", r.Screen());
        r.Do("click Hide", "wait 1");
        Assert.Contains("[Shuffle]", r.Screen());
        r.Do("key Escape", "wait 1", "click OnBtn_QuitGame", "wait 1");
        Assert.Contains("txt_userTitle", r.Screen());
        r.Do("click OnBtn_ContinuePlay", "wait 1", "click OnBtn_Pause", "wait 1", "click OnBtn_QuitToLevels", "wait 1");
        Assert.Contains("txt_top: Packs", r.Screen());
    }

    [Fact]
    public void NextLevelGoesThroughPacksAndPickersThenNone()
    {
        // The run brings up the scene and its data; GetNextLevel is then called statically.
        var r = new Run();
        int p, k, l;
        // The next level stays in the pack, then level 4 moves to the next pack's level 0, then
        // the last pack moves to the next picker, and from (1,1,4) it returns false with all
        // zeros.
        Assert.True(MainGame.GetNextLevel(0, 0, 1, out p, out k, out l));
        Assert.Equal((0, 0, 2), (p, k, l));
        Assert.True(MainGame.GetNextLevel(0, 0, 4, out p, out k, out l));
        Assert.Equal((0, 1, 0), (p, k, l));
        Assert.True(MainGame.GetNextLevel(0, 1, 4, out p, out k, out l));
        Assert.Equal((1, 0, 0), (p, k, l));
        Assert.False(MainGame.GetNextLevel(1, 1, 4, out p, out k, out l));
        Assert.Equal((0, 0, 0), (p, k, l));
    }

    [Fact]
    public void ConstDataRules()
    {
        Assert.True(ConstData.GetIsGingerLevel(4));
        Assert.False(ConstData.GetIsGingerLevel(3));
        Assert.False(ConstData.GetIsDonutLevel(4, 9));
        Assert.False(ConstData.GetIsDonutLevel(1, 1));
        Assert.True(ConstData.GetIsDonutLevel(2, 2));
        var seven = new SD_Level { answers = Enumerable.Repeat("A", 7).ToList() };
        var six = new SD_Level { answers = Enumerable.Repeat("A", 6).ToList() };
        // A butterfly level needs seven answers at level index 3; six answers or index 4 give
        // false.
        Assert.True(ConstData.GetIsButterflyLevel(seven, 3));
        Assert.False(ConstData.GetIsButterflyLevel(seven, 4));
        Assert.False(ConstData.GetIsButterflyLevel(six, 3));
        Assert.Equal(3, ConstData.Get_Level_RewardCoin(0));
        Assert.Equal(4, ConstData.Get_Level_RewardCoin(1));
        Assert.Equal(6, ConstData.Get_Level_RewardCoin(10));
        // Donut word count stays 1 up to a first argument of 10 and becomes 2 at 11.
        Assert.Equal(1, ConstData.GetDonutWordCount(1, 5));
        Assert.Equal(1, ConstData.GetDonutWordCount(10, 5));
        Assert.Equal(2, ConstData.GetDonutWordCount(11, 5));
    }

    [Fact]
    public void CirclePositionsAreEvenAndRounded()
    {
        // Four points at radius 100 start at angle 0 on +x and go anticlockwise in 90° steps;
        // Assert.Equal compares exactly, so the coordinates must be rounded, since cos 90° in
        // floating point is not 0.
        var p = MainGame.CalculateCirclePositions(4, 100, 0);
        Assert.Equal(new Vector2(100, 0), p[0]);
        Assert.Equal(new Vector2(0, 100), p[1]);
        Assert.Equal(new Vector2(-100, 0), p[2]);
        Assert.Equal(new Vector2(0, -100), p[3]);
    }
}
