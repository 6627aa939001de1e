/*
 * Holds the player's persistent state and its save and load logic, built on GameSave's SaveValue
 * and LoadValue helpers. Loading first applies NewGame defaults, then migrates one base64 blob
 * stored in an older binary layout if it exists, and otherwise reads each field under its own key.
 * Writes are deferred: SaveGame only sets a countdown, and Update, called every frame by
 * OverallScript, counts it down before writing all fields and flushing PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Profile : GameSave
{
    /// <summary>
    /// With saveVersion this forms the key "WORD*5", which holds the older binary save.
    /// </summary>
    public const string savePrefix = "WORD";
    public const int saveVersion = 5;



    public int coins;
    public int xp;
    public bool has_noAds;
    public bool mute_sound;
    public bool mute_music;

    public bool rate_done;
    public bool hide_rate;
    public bool show_intro;

    public int dailyBonus_lastDay;
    public int dailyBonus_gotCount;

    /// <summary>
    /// Furthest completed level, where comp_level -1 means none. OverallScript.CompleteLevel
    /// compares these as picker*10000 + pack*100 + level.
    /// </summary>
    public int comp_picker;
    public int comp_pack;
    public int comp_level;

    /// <summary>
    /// Index into StaticData.global_levels, or -1 when unset.
    /// </summary>
    public int suspen_globalId;
    public List<string> suspen_words;
    public List<string> suspen_hints;
    public List<string> donut_words;
    public string gingerWord;
    public int gingerStep;

    public List<string> extra_words;
    public int extra_sessionCount;


    public int watchAd_lastDay;
    public int watchAd_count;

    public bool startKit_anyPurchased; //从来没有买过，meaning for new user
    public DateTime startKit_triggerTime;
    public bool startKitPurchased; //this kit has been purchased

    public string butterfly_word;
    public string butterfly_status;
    public int butterfly_step;
    public bool butterfly_firstTime;

    /// <summary>
    /// OverallScript.ContinueDailyLevel subtracts this from inday_date to choose which group of
    /// three daily levels to use.
    /// </summary>
    public DateTime dc_firstDay;
    public List<DateTime> dc_days;
    public int dc_rewardGetTimes;
    /// <summary>
    /// Count of daily levels done on inday_date, from 0 to 3, which also serves as the position
    /// within that day's group of three.
    /// </summary>
    public int inday_progess;
    public DateTime inday_date;

    /// <summary>
    /// Runs before any load. Every list is created here so it is never null, and fields an
    /// old-format load does not touch keep these defaults.
    /// </summary>
    public void NewGame()
    {
        coins = 200;
        xp = 0;
        has_noAds = false;
        mute_sound = false;
        mute_music = false;

        rate_done = false;
        hide_rate = false;
        show_intro = true;

        dailyBonus_lastDay = 0;
        dailyBonus_gotCount = 0;

        comp_picker = 0;
        comp_pack = 0;
        // -1 marks that no level is complete; see the packed comparison in
        // OverallScript.CompleteLevel.
        comp_level = -1;

        suspen_globalId = -1;
        suspen_words = new List<string>();
        suspen_hints = new List<string>();
        donut_words = new List<string>();
        gingerWord = string.Empty;
        gingerStep = 0;

        extra_words = new List<string>();
        extra_sessionCount = 0;

        watchAd_lastDay = 0;
        watchAd_count = 0;

        startKit_anyPurchased = false;
        startKit_triggerTime = DateTime.MinValue;
        startKitPurchased = false;

        butterfly_word = string.Empty;
        butterfly_status = string.Empty;
        butterfly_step = 0;
        butterfly_firstTime = true;

        dc_firstDay = DateTime.MinValue;
        dc_days = new List<DateTime>();
        dc_rewardGetTimes = 0;
        inday_progess = 0;
        inday_date = DateTime.MinValue;
    }

    //NEW------------------------------------------
    void SaveGameNew()
    {
        // Each field is stored under its own name as the key. LoadGameNew must use the same
        // strings, so renaming a key leaves the old stored value unread.
        SaveValue(coins, "coins");
        SaveValue(xp, "xp");
        SaveValue(has_noAds, "has_noAds");
        SaveValue(mute_sound, "mute_sound");
        SaveValue(mute_music, "mute_music");
        SaveValue(rate_done, "rate_done");
        SaveValue(hide_rate, "hide_rate");
        SaveValue(show_intro, "show_intro");
        SaveValue(dailyBonus_lastDay, "dailyBonus_lastDay");
        SaveValue(dailyBonus_gotCount, "dailyBonus_gotCount");
        SaveValue(comp_picker, "comp_picker");
        SaveValue(comp_pack, "comp_pack");
        SaveValue(comp_level, "comp_level");
        SaveValue(suspen_globalId, "suspen_globalId");
        SaveValue(suspen_words, "suspen_words");
        SaveValue(suspen_hints, "suspen_hints");
        SaveValue(donut_words, "donut_words");
        SaveValue(gingerWord, "gingerWord");
        SaveValue(gingerStep, "gingerStep");
        SaveValue(extra_words, "extra_words");
        SaveValue(extra_sessionCount, "extra_sessionCount");
        SaveValue(watchAd_lastDay, "watchAd_lastDay");
        SaveValue(watchAd_count, "watchAd_count");


        //save new 
        SaveValue(startKit_anyPurchased, "startKit_anyPurchased");
        SaveValue(startKit_triggerTime, "startKit_triggerTime");
        SaveValue(startKitPurchased, "startKitPurchased");

        SaveValue(butterfly_word, "butterfly_word");
        SaveValue(butterfly_status, "butterfly_status");
        SaveValue(butterfly_step, "butterfly_step");
        SaveValue(butterfly_firstTime, "butterfly_firstTime");

        SaveValue(dc_days, "dc_days");
        SaveValue(dc_rewardGetTimes, "dc_rewardGetTimes");
        SaveValue(inday_progess, "inday_progess");
        SaveValue(inday_date, "inday_date");
        SaveValue(dc_firstDay, "dc_firstDay");

        // Forces PlayerPrefs to disk now instead of waiting for Unity to write it on quit.
        PlayerPrefs.Save();
    }
    public void LoadGameNew()
    {
        LoadValue(ref coins, "coins");
        LoadValue(ref xp, "xp");
        LoadValue(ref has_noAds, "has_noAds");
        LoadValue(ref mute_sound, "mute_sound");
        LoadValue(ref mute_music, "mute_music");
        LoadValue(ref rate_done, "rate_done");
        LoadValue(ref hide_rate, "hide_rate");
        LoadValue(ref show_intro, "show_intro");

        LoadValue(ref dailyBonus_lastDay, "dailyBonus_lastDay");
        LoadValue(ref dailyBonus_gotCount, "dailyBonus_gotCount");

        LoadValue(ref comp_picker, "comp_picker");
        LoadValue(ref comp_pack, "comp_pack");
        LoadValue(ref comp_level, "comp_level");
        LoadValue(ref suspen_globalId, "suspen_globalId");
        LoadValue(ref suspen_words, "suspen_words");
        LoadValue(ref suspen_hints, "suspen_hints");
        LoadValue(ref donut_words, "donut_words");
        LoadValue(ref gingerWord, "gingerWord");
        LoadValue(ref gingerStep, "gingerStep");
        LoadValue(ref extra_words, "extra_words");
        LoadValue(ref extra_sessionCount, "extra_sessionCount");
        LoadValue(ref watchAd_lastDay, "watchAd_lastDay");
        LoadValue(ref watchAd_count, "watchAd_count");


        LoadValue(ref startKit_anyPurchased, "startKit_anyPurchased");
        LoadValue(ref startKit_triggerTime, "startKit_triggerTime");
        LoadValue(ref startKitPurchased, "startKitPurchased");

        LoadValue(ref butterfly_word, "butterfly_word");
        LoadValue(ref butterfly_status, "butterfly_status");
        LoadValue(ref butterfly_step, "butterfly_step");
        LoadValue(ref butterfly_firstTime, "butterfly_firstTime");


        LoadValue(ref dc_days, "dc_days");
        LoadValue(ref dc_rewardGetTimes, "dc_rewardGetTimes");
        LoadValue(ref inday_progess, "inday_progess");
        LoadValue(ref inday_date, "inday_date");
        LoadValue(ref dc_firstDay, "dc_firstDay");

        // Runs only after the per-key load, not after an old-format migration.
        PostLoad();
    }

    //OLD------------------------------------------
    public void PostLoad()
    {
        // A negative balance is reset to 200, the starting amount from NewGame.
        if (coins < 0) { coins = 200; }
    }

    /// <summary>
    /// With code 0 the old blob loaded fully, so its key is deleted and a save under per-key names
    /// is scheduled, which makes the migration happen once. Any other code falls through to the
    /// per-key load. After a partial old-format read, fields already read stay set unless
    /// LoadGameNew overwrites them, and the old key is kept.
    /// </summary>
    public void TryLoadGame_Merge()
    {
        NewGame();
        var tmp_errorCode = LoadGame_OLD(); //first try oldsave
        if (tmp_errorCode == 0)
        {
            string key = savePrefix + "*" + saveVersion;
            PlayerPrefs.DeleteKey(key);
            SaveGame();

        }
        else
        {

            LoadGameNew();
        }
    }

    /// <summary>
    /// Returns -1 when the key is missing or does not decode, -2 when a fixed field fails, -3 when
    /// a string read fails, -4 when the final level indices fail, and 0 on success. Fields read
    /// before an error keep their new values.
    /// </summary>
    private int LoadGame_OLD()
    {
        string key = savePrefix + "*" + saveVersion;
        if (!PlayerPrefs.HasKey(key))
        {
            return -1;
        }

        string encry = PlayerPrefs.GetString(key);

        byte[] bytes = ProfileUtils.GetBytesFromBase64(encry);

        if (bytes == null)
        {
            return -1;
        }

        LittleStreamReader reader = new LittleStreamReader(ref bytes);

        coins = reader.ReadInt();
        xp = reader.ReadInt();
        has_noAds = reader.ReadBool();
        mute_sound = reader.ReadBool();
        mute_music = reader.ReadBool();

        rate_done = reader.ReadBool();
        hide_rate = reader.ReadBool();
        show_intro = reader.ReadBool();

        dailyBonus_lastDay = reader.ReadInt();
        dailyBonus_gotCount = reader.ReadInt();

        comp_picker = reader.ReadInt();
        comp_pack = reader.ReadInt();
        comp_level = reader.ReadInt();

        if (reader.hasError)
        {
            return -2;
        }

        // The saved words are one string joined with '*'. An empty string still yields one empty
        // entry, because Split returns a one-element array.
        var tmp_str1 = reader.ReadString();

        if (reader.hasError)
        {
            return -3;
        }
        var tmp_strArr = tmp_str1.Split('*');
        suspen_words.Clear();
        for (int i = 0; i < tmp_strArr.Length; i++)
        {
            suspen_words.Add(tmp_strArr[i]);
        }


        var tmp_str2 = reader.ReadString();

        if (reader.hasError)
        {
            return -3;
        }
        suspen_hints.Clear();

        // The old layout stored a picker, pack and level triple. It is turned into a global level
        // index, which stays -1 when StaticData has no such level, so StaticData must already be
        // parsed.
        var tmp_picker = reader.ReadInt();
        var tmp_pack = reader.ReadInt();
        var tmp_level = reader.ReadInt();
        suspen_globalId = -1;

        var tmp_sdLevel = StaticData.self.TryGetLevel(tmp_picker, tmp_pack, tmp_level);
        if (tmp_sdLevel != null)
        {
            suspen_globalId = tmp_sdLevel.globalInd;
        }

        if (reader.hasError)
        {
            return -4;
        }

        return 0;
    }

    /// <summary>
    /// One day is 3600*24*10,000,000 = 864,000,000,000 ticks, which is too large for int, hence the
    /// long. The result is whole days since DateTime.MinValue, so MinValue itself gives 0.
    /// </summary>
    public static int GetDay(DateTime dat)
    {
        long tmp_unit = 3600;
        tmp_unit *= 24;
        tmp_unit *= 10000000; //unit tick

        return (int)(dat.Ticks / tmp_unit);
    }

    const int SAVE_COUNT_MAX = 5;
    int saveCount = 0;
    /// <summary>
    /// SaveGame sets the counter to 5. Each call counts it down, and when it reaches zero every
    /// field is written through SaveGameNew and the counter is set to -1.
    /// </summary>
    public void Update()
    {
        if (saveCount > 0)
        {
            saveCount--;
        }
        if (saveCount <= 0)
        {
            SaveGameNew();
            saveCount = -1;
        }



    }

    /// <summary>
    /// Restarting the countdown means a burst of calls leads to one write about five Update calls
    /// after the last call.
    /// </summary>
    public void SaveGame()
    {
        saveCount = SAVE_COUNT_MAX;
    }
}
