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
        prefs = prefsFile ?? Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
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
