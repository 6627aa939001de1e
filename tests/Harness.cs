using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The player's scene on a new temporary PlayerPrefs file, with what it printed.</summary>
public class Run
{
    public readonly StringBuilder log = new StringBuilder();
    public readonly string prefs;
    public Player player;

    public Run(string prefsFile = null, params string[] sets)
    {
        prefs = prefsFile ?? Saves.TempPath();
        Debug.output = s => { lock (log) log.AppendLine(s); };
        player = new Player(Scene.Build(prefs, sets));
        player.Frames(1);
    }

    /// <summary>Runs the commands and gives what they printed.</summary>
    public string Do(params string[] commands)
    {
        int start = log.Length;
        foreach (var c in commands) player.Run(c);
        return log.ToString(start, log.Length - start);
    }

    public string Screen() => player.Screen();
    public Profile profile => OverallScript.self.profile;
    public OverallScript overall => OverallScript.self;

    /// <summary>A new game past the intro and the login bonus, in the first level.</summary>
    public static Run InFirstLevel()
    {
        var r = new Run();
        r.Do("wait 2", "click OnCloseIntro", "wait 1", "click OnBtn_Get", "wait 1");
        return r;
    }

    /// <summary>The same prefs file in a new run, as after quitting.</summary>
    public Run Again(params string[] sets)
    {
        player.Run("quit");
        return new Run(prefs, sets);
    }
}

public static class Saves
{
    public static string TempPath() => Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");

    /// <summary>A new prefs file holding this JSON.</summary>
    public static string File(string json)
    {
        var file = TempPath();
        System.IO.File.WriteAllText(file, json);
        return file;
    }

    /// <summary>
    /// A prefs file of a player past the intro and today's login bonus whose furthest finished
    /// level is the one before (picker, pack, level), with more keys as given.
    /// </summary>
    public static Run At(int picker, int pack, int level, params (string, object)[] keys)
    {
        int cp = picker, ck = pack, cl = level - 1;
        if (cl < 0 && ck > 0) { ck--; cl = 4; }
        else if (cl < 0 && cp > 0) { cp--; ck = 1; cl = 4; }
        var d = new System.Collections.Generic.Dictionary<string, object>
        {
            ["show_intro"] = 0, ["dailyBonus_lastDay"] = Profile.GetDay(DateTime.Now), ["dailyBonus_gotCount"] = 1,
            ["comp_picker"] = cp, ["comp_pack"] = ck, ["comp_level"] = cl, ["coins"] = 500, ["butterfly_firstTime"] = 0,
        };
        foreach (var k in keys) d[k.Item1] = k.Item2;
        var r = new Run(File(System.Text.Json.JsonSerializer.Serialize(d)));
        r.Do("wait 2", "click OnBtn_ContinuePlay", "wait 1");
        return r;
    }

    /// <summary>As At, then back on the main panel.</summary>
    public static Run OnMain(int picker, int pack, int level, params (string, object)[] keys)
    {
        var r = At(picker, pack, level, keys);
        r.Do("key Escape", "wait 1", "click OnBtn_QuitGame", "wait 1");
        return r;
    }
}
